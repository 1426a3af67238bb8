// The host: does Unity's part. It builds the scenes and prefabs, starts the game at the "Loading"
// scene, runs the frame loop and passes a player's commands, one a line from standard input, to
// the game. The game's log and what it is asked to show go to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

static class Program
{
	/// <summary>
	/// Frame rate of the simulated clock. Every Engine.Step advances 1/fps seconds, and "wait" uses
	/// it to turn seconds into frames, so at the default 60 a "wait 2" runs 120 steps.
	/// </summary>
	static float fps = 60;

	static int Main(string[] args)
	{
		// The invariant culture makes float parsing and printed numbers use a dot on any machine,
		// so command scripts and their output read the same everywhere.
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		// Options that take a value read the next argument through ++i. Unknown arguments are
		// skipped. An option given last without its value throws before anything runs.
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--device": Scenes.Device = true; break;
				// --desktop also switches on debug mode. Scenes reads these flags while building
				// the prefabs and the menu, so they must be set before Register.
				case "--desktop": Scenes.Desktop = Scenes.DebugMode = true; break;
				case "--debug": Scenes.DebugMode = true; break;
				case "--port": Scenes.Port = int.Parse(args[++i]); break;
				case "--fps": fps = float.Parse(args[++i], CultureInfo.InvariantCulture); break;
				case "--seed": UnityEngine.Random.seed = int.Parse(args[++i]); break;
				case "--settings": Scenes.SettingsFile = args[++i]; break;
				case "--platform": Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i]); break;
			}
		}
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("http_proxy")))
		{
			// MAILINGLIST_FILE overrides where signups are written; without it the file goes in
			// the temp folder.
			string file = Environment.GetEnvironmentVariable("MAILINGLIST_FILE") ?? Path.Combine(Path.GetTempPath(), "mailinglist-signups.txt");
			MailingListServer server = new MailingListServer(0, file);
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
		}
		// Register builds the prefabs and registers every scene builder. It must come before the
		// first LoadScene, which needs "Loading" to be registered.
		Scenes.Register();
		Engine.LoadScene("Loading");
		string line;
		// Reads until standard input ends. Blank lines and lines starting with # are skipped, and
		// every other line is echoed with "> " first. An exception from a command, such as a
		// missing argument, is printed and the next line still runs.
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			try { Run(Words(line)); }
			catch (Exception e) { Console.WriteLine("host: " + e.Message); }
		}
		// Output is flushed before Environment.Exit, which ends the process even while other
		// foreground threads are still running.
		Console.Out.Flush();
		Environment.Exit(0);
		return 0;
	}

	/// <summary>Words split by spaces; "double quotes" keep spaces.</summary>
	static List<string> Words(string line)
	{
		// A space is appended so the last word is flushed by the same branch as the others. The
		// any flag lets a pair of quotes yield an empty word, while runs of spaces yield none:
		// type "a b" "" gives type, a b and an empty string. Quotes inside a word only toggle, so
		// x"y z" gives xy z.
		List<string> words = new List<string>();
		StringBuilder word = new StringBuilder();
		bool quoted = false, any = false;
		foreach (char c in line + " ")
		{
			if (c == '"') { quoted = !quoted; any = true; }
			else if (c == ' ' && !quoted) { if (any) words.Add(word.ToString()); word.Clear(); any = false; }
			else { word.Append(c); any = true; }
		}
		return words;
	}

	/// <summary>
	/// Runs count fixed steps of 1/fps; a count of zero or less steps nothing.
	/// </summary>
	static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Step(1f / fps); }

	static void Run(List<string> w)
	{
		// Arguments are read by index, so a missing one throws ArgumentOutOfRangeException, which
		// Main reports. Most commands that change input or state step one frame afterwards, so the
		// game reacts before the next line.
		switch (w[0])
		{
			// Seconds are rounded to whole frames: at 60 fps, wait 0.51 gives 30.6, which rounds
			// to 31 frames.
			case "wait": Frames((int)Math.Round(Float(w[1]) * fps)); break;
			case "frames": Frames(int.Parse(w[1])); break;
			case "load": Application.LoadLevel(w[1]); Frames(1); break;
			case "send":
				// The optional argument goes through Value, so "3" arrives as an int, "2.5" as a
				// float and anything else as the string.
				Find(w[1]).SendMessage(w[2], w.Count > 3 ? Value(w[3]) : null);
				Frames(1);
				break;
			case "touch": Touch(Find(w[1]), w[2]); break;
			case "swipe": Swipe(w[1]); break;
			case "key":
				Input.KeysDown.Add((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
				Frames(1);
				break;
			case "type":
				// Answers the keyboard the game opened last. The given text, or an empty one, is
				// filled in and marked done, and one frame lets the game read it.
				TouchScreenKeyboard.LastOpened.text = w.Count > 1 ? w[1] : "";
				TouchScreenKeyboard.LastOpened.done = true;
				Frames(1);
				break;
			case "select":
				Find(w[1]).GetComponent<UIScrollList>().SetSelectedItem(int.Parse(w[2]));
				Frames(1);
				break;
			case "set": Set(w[1], w[2], w[3]); break;
			case "mouse":
				// No frame is stepped, and the axes keep these values until the next mouse
				// command. The scroll wheel returns to 0 when its value is left out.
				Input.Axes["Mouse X"] = Float(w[1]);
				Input.Axes["Mouse Y"] = Float(w[2]);
				Input.Axes["Mouse ScrollWheel"] = w.Count > 3 ? Float(w[3]) : 0;
				break;
			case "wheels": Wheels(Find(w[1]), Float(w[2]), w.Count > 3 ? w[3] : "air"); break;
			case "trigger":
				GameObject a = Find(w[1]), b = Find(w[2]);
				// Each side gets OnTriggerEnter with the other's collider, b first.
				// DontRequireReceiver lets either object lack a handler.
				b.SendMessage("OnTriggerEnter", a.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
				a.SendMessage("OnTriggerEnter", b.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
				Frames(1);
				break;
			case "call": Call(w[1], w.Skip(2).ToArray()); Frames(1); break;
			case "pick": MobileToolkit.selectedObject = Find(w[1]); break;
			// Any word but "true" deactivates the object.
			case "active": Find(w[1]).SetActive(w[2] == "true"); break;
			// Wall-clock time passes, but only one frame is stepped, so game time advances just
			// 1/fps however long the sleep.
			case "sleep": Thread.Sleep((int)(Float(w[1]) * 1000)); Frames(1); break;
			case "show": Show(w[1], w.Skip(2)); break;
			case "prefs": foreach (string key in w.Skip(1)) Console.WriteLine("  pref " + key + "=" + PlayerPrefs.GetString(key)); break;
			case "pathing": Console.WriteLine("  AppDataPath=" + Pathing.AppDataPath + " AppContentDataUri=" + Pathing.AppContentDataUri); break;
			case "scene": Console.WriteLine("  scene=" + Application.loadedLevelName); break;
			default: Console.WriteLine("host: unknown command " + w[0]); break;
		}
	}

	/// <summary>A static method of the game, as a native plug-in or the editor would call it, picked by name and arguments.</summary>
	static void Call(string spec, string[] args)
	{
		// spec is "Type.Method". Public static methods with that name and argument count are tried
		// in the order reflection returns them, and the first whose arguments all convert from
		// their strings is invoked. A FormatException moves on to the next overload, while other
		// conversion errors, such as an int that overflows, propagate. With Bar(bool) and
		// Bar(int), "call T.Bar 3" fails to parse 3 as a bool and calls Bar(int).
		string[] parts = spec.Split('.');
		foreach (MethodInfo m in Engine.FindType(parts[0]).GetMethods(BindingFlags.Public | BindingFlags.Static).Where(m => m.Name == parts[1] && m.GetParameters().Length == args.Length))
		{
			object[] values;
			try { values = m.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray(); }
			catch (FormatException) { continue; }
			m.Invoke(null, values);
			return;
		}
		throw new Exception("no method " + spec + " for these arguments");
	}

	static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>"@car" is the car in the scene; otherwise a name or "Parent/Child" path, inactive objects included.</summary>
	static GameObject Find(string path)
	{
		// "@car" alone is the current vehicle. "@car/WheelFL" drops the five characters "@car/"
		// and looks up WheelFL below the vehicle.
		if (path.StartsWith("@car")) return path == "@car" ? Vehicles.CurrentVehicleGO : Vehicles.CurrentVehicleGO.transform.Find(path.Substring(5)).gameObject;
		// Only the first slash splits, so "A/B/C" looks for objects named A and hands "B/C" to
		// Transform.Find.
		string[] parts = path.Split(new[] { '/' }, 2);
		GameObject[] all = (GameObject[])UnityEngine.Object.FindObjectsOfTypeAll(typeof(GameObject));
		// Among objects with that name, roots are tried before children and active objects before
		// inactive ones. The first one where the rest of the path resolves wins.
		foreach (GameObject go in all.Where(g => g.name == parts[0]).OrderBy(g => g.transform.parent == null ? 0 : 1).ThenBy(g => g.activeInHierarchy ? 0 : 1))
		{
			Transform t = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
			if (t != null) return t.gameObject;
		}
		throw new Exception("no object " + path);
	}

	static object Value(string s)
	{
		int i;
		float f;
		// Integers are tried before floats, so "3" stays an int while "3.0" and "1e3" become
		// floats.
		if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
		if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
		return s;
	}

	/// <summary>A finger "down" or "up" on the button's middle, slid "off" it past its top-left corner, or "cancel"led by the system.</summary>
	static void Touch(GameObject button, string how)
	{
		// Uses the GUICam of the first Buttonstates found, so a scene without one throws here.
		Camera cam = ((Buttonstates)UnityEngine.Object.FindObjectsOfType(typeof(Buttonstates))[0]).GUICam;
		UIButton b = button.GetComponent<UIButton>();
		// The button's middle is its position plus the midpoint of TopLeft and BottomRight, turned
		// into screen coordinates. For BuildLevel's buttons, TopLeft (-0.5,0.5,0) and BottomRight
		// (0.5,-0.5,0) make the middle the position itself.
		Vector3 p = cam.WorldToScreenPoint(button.transform.position + (b.TopLeft + b.BottomRight) / 2);
		// For "off" the finger moves to three times TopLeft, past the box's corner. With TopLeft
		// (-0.5,0.5,0) that is 1.5 left and 1.5 up; other touches do not move.
		Vector3 move = how == "off" ? cam.WorldToScreenPoint(button.transform.position + b.TopLeft * 3) - p : Vector3.zero;
		// Any word other than down, off or cancel, including "up", ends the touch.
		TouchPhase phase = how == "down" ? TouchPhase.Began : how == "off" ? TouchPhase.Moved : how == "cancel" ? TouchPhase.Canceled : TouchPhase.Ended;
		Input.Touches.Add(new Touch { fingerId = 1, position = p + move, deltaPosition = move, phase = phase });
		// The button's state is set along with the touch, and is ACTIVE only for "down".
		b.SetControlState(how == "down" ? UIButton.CONTROL_STATE.ACTIVE : UIButton.CONTROL_STATE.NORMAL);
		Frames(1);
	}

	static void Swipe(string direction)
	{
		// Every swipe starts at the screen's middle and travels 250 pixels. Any direction other
		// than up, down or left goes right.
		Vector2 start = new Vector2(Screen.width / 2, Screen.height / 2);
		Vector2 move = direction == "up" ? new Vector2(0, 250) : direction == "down" ? new Vector2(0, -250) : direction == "left" ? new Vector2(-250, 0) : new Vector2(250, 0);
		// The swipe takes three frames: began, moved and ended. Finger 2 keeps it apart from
		// Touch's finger 1.
		Input.Touches.Add(new Touch { fingerId = 2, position = start, phase = TouchPhase.Began });
		Frames(1);
		Input.Touches.Add(new Touch { fingerId = 2, position = start + move, phase = TouchPhase.Moved });
		Frames(1);
		Input.Touches.Add(new Touch { fingerId = 2, position = start + move, phase = TouchPhase.Ended });
		Frames(1);
	}

	/// <summary>As the physics engine would: every wheel of the car turns at rpm, on the named ground object or in the air.</summary>
	static void Wheels(GameObject car, float rpm, string ground)
	{
		// "air" gives a null ground. The values stay on the wheels until they are set again.
		Collider floor = ground == "air" ? null : Find(ground).GetComponent<Collider>();
		foreach (WheelCollider wheel in car.GetComponentsInChildren<WheelCollider>())
		{
			wheel.rpm = rpm;
			wheel.ground = floor;
		}
	}

	/// <summary>"Component.member" (or "GameObject.member") of the object at path, or a static member when path is "-";
	/// hidden members too unless only the Inspector's public ones are asked for.</summary>
	static void Member(string path, string spec, bool publicOnly, out object target, out MemberInfo member)
	{
		string[] parts = spec.Split('.');
		Type type = Engine.FindType(parts[0]);
		// With path "-" the target is null, so only static members can be reached.
		target = path == "-" ? null : type == typeof(GameObject) ? Find(path) : (object)Find(path).GetComponent(type);
		if (path != "-" && target == null) throw new Exception(path + " has no " + parts[0]);
		// FlattenHierarchy finds inherited statics. publicOnly leaves out NonPublic, so Set
		// reaches only public members while Show reaches all of them.
		BindingFlags all = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy | (publicOnly ? 0 : BindingFlags.NonPublic);
		// A field is looked up before a property of the same name.
		member = (MemberInfo)type.GetField(parts[1], all) ?? type.GetProperty(parts[1], all);
		if (member == null) throw new Exception(parts[0] + " has no " + parts[1]);
	}

	static void Set(string path, string spec, string text)
	{
		object target;
		MemberInfo member;
		Member(path, spec, true, out target, out member);
		Type type = member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType;
		object value;
		// The text is read by the member's type. A Vector3 comes from "x,y,z", such as "1,2.5,0",
		// and an enum from its member name. A GameObject or component comes from an object path,
		// and anything else goes through Convert.ChangeType.
		if (type == typeof(Vector3)) { float[] v = text.Split(',').Select(Float).ToArray(); value = new Vector3(v[0], v[1], v[2]); }
		else if (type.IsEnum) value = Enum.Parse(type, text);
		else if (type == typeof(GameObject)) value = Find(text);
		else if (typeof(Component).IsAssignableFrom(type)) value = Find(text).GetComponent(type);
		else value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		if (member is FieldInfo) ((FieldInfo)member).SetValue(target, value);
		else ((PropertyInfo)member).SetValue(target, value);
	}

	static string Format(object v)
	{
		if (v == null) return "null";
		// Floats print up to three decimals with no trailing zeros: 1.23456 gives 1.235 and 2
		// gives 2.
		if (v is float) return ((float)v).ToString("0.###", CultureInfo.InvariantCulture);
		if (v is AnimationCurve) return string.Join(" ", ((AnimationCurve)v).keys.Select(k => Format(k.time) + ":" + Format(k.value)));
		// A destroyed Unity object is false under Unity's bool conversion and prints as null,
		// before its name is read.
		if (v is UnityEngine.Object && !(UnityEngine.Object)v) return "null";
		if (v is GameObject || v is Transform) return ((UnityEngine.Object)v).name;
		if (v is AudioSource) return ((AudioSource)v).clip.name + "@" + Format(((AudioSource)v).pitch) + (((AudioSource)v).loop ? " looping" : "");
		// Strings are kept whole; other collections print their items, each formatted, in
		// brackets.
		if (v is System.Collections.IEnumerable && !(v is string)) return "[" + string.Join(", ", ((System.Collections.IEnumerable)v).Cast<object>().Select(Format)) + "]";
		return Convert.ToString(v, CultureInfo.InvariantCulture);
	}

	/// <summary>Prints the object's state, the texts in it and below it, and the members asked for.</summary>
	static void Show(string path, IEnumerable<string> specs)
	{
		// With "-" no object is printed, only the static members asked for.
		if (path != "-")
		{
			GameObject go = Find(path);
			Console.WriteLine("  " + path + ": active=" + go.activeInHierarchy + " position=" + go.transform.position + " local=" + go.transform.localPosition);
			Texts(go.transform, "");
		}
		foreach (string spec in specs)
		{
			object target;
			MemberInfo member;
			Member(path, spec, false, out target, out member);
			object value = member is FieldInfo ? ((FieldInfo)member).GetValue(target) : ((PropertyInfo)member).GetValue(target);
			// Parts after the second step into the value, trying a public field first and then a
			// public property. A null value along the way, or a name that is neither, throws.
			foreach (string part in spec.Split('.').Skip(2))
			{
				FieldInfo field = value.GetType().GetField(part);
				value = field != null ? field.GetValue(value) : value.GetType().GetProperty(part).GetValue(value);
			}
			Console.WriteLine("  " + spec + "=" + Format(value));
		}
	}

	static void Texts(Transform t, string prefix)
	{
		SpriteText text = t.gameObject.GetComponent<SpriteText>();
		// The object's own text shows as "." and the others by their path below it. Newlines print
		// as \n so each text stays on one line, and children are walked depth-first.
		if (text != null) Console.WriteLine("  text " + (prefix.Length == 0 ? "." : prefix) + "=" + text.Text.Replace("\n", "\\n"));
		foreach (Transform child in t) Texts(child, prefix.Length == 0 ? child.gameObject.name : prefix + "/" + child.gameObject.name);
	}
}
