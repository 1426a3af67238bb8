// Stand-in for Unity's runtime services: Application, Time, Screen, Input and the on-screen
// keyboard (values the host sets for a frame), PlayerPrefs (kept in the file that the
// PLAYERPREFS_FILE variable names, in memory when unset), Resources, Debug (standard output) and WWW
// (a real HTTP GET on a background thread, through the proxy that http_proxy names).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None, Return, Escape, Space, LeftArrow, RightArrow, UpArrow, DownArrow, LeftBracket, RightBracket }
	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	public static class Application
	{
		public static string loadedLevelName = "";
		public static int targetFrameRate;
		/// <summary>
		/// A fixed, writable value here, where Unity's Application.platform is read-only and
		/// reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string dataPath = Path.Combine(AppContext.BaseDirectory, "Data");
		public static string bundleIdentifier = "com.studio.game";

		/// <summary>Loads at the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		/// <summary>Opens nothing: prints the address.</summary>
		public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed, writable sizes; Unity's Screen.width and Screen.height are read-only and give the
		/// real display.
		/// </summary>
		public static int width = 960, height = 640;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	/// <summary>The host sets touches, keys and axes before a frame; touches and key presses last that frame.</summary>
	public static class Input
	{
		public static readonly List<Touch> Touches = new List<Touch>();
		public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
		public static readonly HashSet<int> MouseDown = new HashSet<int>(), MouseUp = new HashSet<int>();
		public static Vector3 mousePosition;
		public static DeviceOrientation deviceOrientation;

		public static int touchCount { get { return Touches.Count; } }
		public static Touch GetTouch(int index) { return Touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return KeysDown.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return MouseDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return MouseUp.Contains(button); }
		/// <summary>
		/// An axis that was never set returns 0 here; Unity throws for an axis name not defined in
		/// its input settings.
		/// </summary>
		public static float GetAxis(string name) { float v; return Axes.TryGetValue(name, out v) ? v : 0; }

		internal static void EndFrame() { Touches.Clear(); KeysDown.Clear(); MouseDown.Clear(); MouseUp.Clear(); }
	}

	/// <summary>The device's on-screen keyboard: the host types into the one opened last.</summary>
	public class TouchScreenKeyboard
	{
		public static TouchScreenKeyboard LastOpened;
		public string text;
		public bool done;
		/// <summary>
		/// The keyboard type argument is ignored here; Unity opens a keyboard of that type.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type)
		{
			LastOpened = new TouchScreenKeyboard { text = text };
			return LastOpened;
		}
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			Object asset;
			return Engine.Resources.TryGetValue(path, out asset) ? asset : null;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		/// <summary>
		/// Prints only the exception type, its message and the first stack line, where Unity logs
		/// the exception with its full stack trace.
		/// </summary>
		public static void LogException(Exception e)
		{
			string frame = (e.StackTrace ?? "").Split('\n').FirstOrDefault() ?? "";
			Console.WriteLine(e.GetType().Name + ": " + e.Message + " " + frame.Trim());
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string File { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (!string.IsNullOrEmpty(File) && System.IO.File.Exists(File))
					foreach (string line in System.IO.File.ReadAllLines(File))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
					}
				return values;
			}
		}

		/// <summary>
		/// Writes the whole file after every change; Unity keeps changes in memory and writes them
		/// on quit or on PlayerPrefs.Save, which is not public in this stub.
		/// </summary>
		static void Save()
		{
			if (string.IsNullOrEmpty(File)) return;
			System.IO.File.WriteAllLines(File, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}

		static void Set(string key, string value) { Values[key] = value; Save(); }
		static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }

		public static void SetString(string key, string value) { Set(key, value); }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static string GetString(string key) { return Get(key) ?? ""; }
		public static int GetInt(string key) { int v; return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }
		public static float GetFloat(string key) { float v; return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0; }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	/// <summary>A real HTTP GET, done on a background thread; isDone turns true when it ends either way.</summary>
	public class WWW
	{
		volatile bool finished;
		string body, failure;

		public WWW(string url)
		{
			Task.Run(() => Fetch(url));
		}

		async Task Fetch(string url)
		{
			try
			{
				string proxy = Environment.GetEnvironmentVariable("http_proxy");
				HttpClientHandler handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy) };
				if (handler.UseProxy) handler.Proxy = new WebProxy(proxy);
				using (HttpClient client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(15) })
				{
					HttpResponseMessage response = await client.GetAsync(url);
					body = await response.Content.ReadAsStringAsync();
					if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { failure = e.Message; }
			finished = true;
		}

		public bool isDone { get { return finished; } }
		public string text { get { return body ?? ""; } }
		public string error { get { return failure; } }
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}
}
