// Stand-in for the mailing-list web server that the menu's newsletter sign-up calls
// (/Mailinglist/Addnew.php?FirstName=&LastName=&Email=): a small HTTP server on 127.0.0.1 that the
// game reaches as its http_proxy. It records each sign-up in a file and answers "Success", or a
// short error text for an empty name, an e-mail without "@", or one already signed up.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public class MailingListServer
{
	readonly TcpListener listener;
	readonly string signupsFile;
	readonly object fileLock = new object();

	public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

	public MailingListServer(int port, string signupsFile)
	{
		this.signupsFile = signupsFile;
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Task.Run(Serve);
	}

	async Task Serve()
	{
		while (true)
		{
			TcpClient client = await listener.AcceptTcpClientAsync();
			_ = Task.Run(() => Handle(client));
		}
	}

	void Handle(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			string requestLine = reader.ReadLine() ?? "";
			while (!string.IsNullOrEmpty(reader.ReadLine())) { }
			string[] parts = requestLine.Split(' ');
			string answer = parts.Length > 1 ? Answer(parts[1]) : null;
			string status = answer == null ? "404 Not Found" : "200 OK";
			byte[] body = Encoding.UTF8.GetBytes(answer ?? "Not found");
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(body, 0, body.Length);
		}
	}

	/// <summary>The answer to one request target (absolute, as a proxy gets it, or a plain path).</summary>
	public string Answer(string target)
	{
		Uri uri = new Uri(new Uri("http://localhost/"), target);
		if (!uri.AbsolutePath.EndsWith("/Mailinglist/Addnew.php")) return null;
		string first = Field(uri, "FirstName").Trim(), last = Field(uri, "LastName").Trim(), email = Field(uri, "Email").Trim();
		if (first.Length == 0) return "Please enter your name.";
		if (!email.Contains("@")) return "Please enter a valid e-mail address.";
		lock (fileLock)
		{
			if (File.Exists(signupsFile) && File.ReadAllLines(signupsFile).Any(l => l.Split('\t').Last().Equals(email, StringComparison.OrdinalIgnoreCase)))
				return "This e-mail address is already signed up.";
			File.AppendAllLines(signupsFile, new[] { first + "\t" + last + "\t" + email });
		}
		return "Success";
	}

	static string Field(Uri uri, string name)
	{
		foreach (string pair in uri.Query.TrimStart('?').Split('&'))
		{
			int eq = pair.IndexOf('=');
			if (eq > 0 && pair.Substring(0, eq) == name) return WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return "";
	}
}
