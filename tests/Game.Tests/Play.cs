// Runs the host (the README's start command) as the player would: a script of commands on
// standard input, the game's output back. Each run has its own PlayerPrefs and sign-up files.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

static class Play
{
	/// <summary>From the start to the menu, splash and level change included.</summary>
	public const string ToMenu = "wait 8\n";
	/// <summary>Straight into level 1 once the game engine is up, past the HUD's 2.5 s intro.</summary>
	public const string ToLevel1 = "frames 1\nload Level1\nwait 3\n";

	public static string Folder() { string d = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")); Directory.CreateDirectory(d); return d; }

	/// <summary>Saved PlayerPrefs of this game version, for a run to start from.</summary>
	public static string Prefs(params object[] pairs)
	{
		List<string> lines = new List<string> { "Game%20Version\t1.0" };
		for (int i = 0; i < pairs.Length; i += 2) lines.Add(Uri.EscapeDataString(pairs[i].ToString()) + "\t" + Uri.EscapeDataString(pairs[i + 1].ToString()));
		return string.Join("\n", lines);
	}

	/// <summary>The host's output; an exception or a "host:" error line in it fails the test unless it holds one of the meant texts.</summary>
	public static string Run(string script, string prefs = null, string args = "", string folder = null, Dictionary<string, string> env = null, params string[] meant)
	{
		folder = folder ?? Folder();
		string prefsFile = Path.Combine(folder, "game.prefs");
		if (prefs != null) File.WriteAllText(prefsFile, prefs);
		ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
		foreach (string a in args.Split(' ', StringSplitOptions.RemoveEmptyEntries)) start.ArgumentList.Add(a);
		start.Environment["PLAYERPREFS_FILE"] = prefsFile;
		start.Environment["MAILINGLIST_FILE"] = Path.Combine(folder, "signups.txt");
		start.Environment.Remove("http_proxy");
		start.Environment.Remove("EXTERNAL_STORAGE");
		foreach (KeyValuePair<string, string> pair in env ?? new Dictionary<string, string>()) start.Environment[pair.Key] = pair.Value;
		using (Process host = Process.Start(start))
		{
			var output = host.StandardOutput.ReadToEndAsync();
			host.StandardInput.Write(script);
			host.StandardInput.Close();
			if (!host.WaitForExit(180000)) host.Kill();
			foreach (string line in output.Result.Split('\n'))
				if ((line.StartsWith("host: ") || Regex.IsMatch(line, @"^\w*Exception: ")) && !meant.Any(line.Contains)) Assert.Fail("error in the host's output: " + line);
			return output.Result;
		}
	}

	/// <summary>The text after "key=" on the last line that has it, or on the first one after the first "> marker" line.</summary>
	public static string Value(string output, string key, string after = null)
	{
		string[] lines = output.Split('\n');
		int from = after == null ? 0 : Array.FindIndex(lines, l => l.StartsWith("> " + after)) + 1;
		IEnumerable<string> found = lines.Skip(from).Where(l => l.Contains(key + "="));
		string line = after == null ? found.LastOrDefault() : found.FirstOrDefault();
		return line == null ? null : line.Substring(line.IndexOf(key + "=") + key.Length + 1).TrimEnd('\r');
	}
}
