// Stand-in for the iTween tweening library: a tween is a component on the tweened object that
// runs over frames (time, delay, islocal, x/y/z, position, amount, volume, looptype pingPong) and
// on completion sends onComplete/oncomplete to onCompleteTarget (default: the tweened object).
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	string kind;
	Hashtable args;
	float delay, duration, elapsed;
	bool begun, finished, pingPong;
	Vector3 from, to;
	AudioSource source;

	public static Hashtable Hash(params object[] pairs)
	{
		Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < pairs.Length; i += 2) table[pairs[i]] = pairs[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, "moveby", args); }
	public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, "rotate", args); }
	public static void AudioTo(GameObject target, Hashtable args) { Launch(target, "audio", args); }
	public static void AudioTo(GameObject target, float volume, float pitch, float time) { AudioTo(target, Hash("volume", volume, "pitch", pitch, "time", time)); }

	/// <summary>Ends every tween on the object, without completion callbacks.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.components.OfType<iTween>())
			if (!tween.finished) { tween.finished = true; Destroy(tween); }
	}

	static void Launch(GameObject target, string kind, Hashtable args)
	{
		foreach (iTween old in target.components.OfType<iTween>())
			if (old.kind == kind && !old.finished) { old.finished = true; Destroy(old); }
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.delay = Number("delay", 0);
		tween.duration = Number("time", 1);
		tween.pingPong = "pingPong".Equals(args["looptype"] as string, StringComparison.OrdinalIgnoreCase);

		float Number(string key, float fallback) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback; }
	}

	bool Local { get { return args.ContainsKey("islocal") && (bool)args["islocal"]; } }

	Vector3 Axes(Vector3 start, bool add)
	{
		Vector3 v = add ? Vector3.zero : start;
		if (args["position"] is Vector3) v = (Vector3)args["position"];
		if (args["amount"] is Vector3) v = (Vector3)args["amount"];
		if (args.ContainsKey("x")) v.x = Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y")) v.y = Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z")) v.z = Convert.ToSingle(args["z"]);
		return v;
	}

	void Begin()
	{
		switch (kind)
		{
			case "move": from = Local ? transform.localPosition : transform.position; to = Axes(from, false); break;
			case "moveby": from = transform.localPosition; to = from + Axes(from, true); break;
			case "scale": from = transform.localScale; to = Vector3.Scale(from, Axes(Vector3.one, false)); break;
			case "rotate": from = transform.localEulerAngles; to = from + Axes(from, true); break;
			case "audio":
				source = GetComponent<AudioSource>();
				from = new Vector3(source.volume, source.pitch, 0);
				to = new Vector3(args.ContainsKey("volume") ? Convert.ToSingle(args["volume"]) : from.x, args.ContainsKey("pitch") ? Convert.ToSingle(args["pitch"]) : from.y, 0);
				break;
		}
	}

	void Apply(float t)
	{
		Vector3 v = from + (to - from) * t;
		switch (kind)
		{
			case "move": if (Local) transform.localPosition = v; else transform.position = v; break;
			case "moveby": transform.localPosition = v; break;
			case "scale": transform.localScale = v; break;
			case "rotate": transform.localRotation = Quaternion.Euler(v); break;
			case "audio": source.volume = v.x; source.pitch = v.y; break;
		}
	}

	/// <summary>
	/// Only easetype linear or a sine ease-out exist here. Any other name, or none, takes the sine
	/// curve, whereas iTween defaults to easeOutExpo and honours its other ease types.
	/// </summary>
	float Ease(float t)
	{
		return "linear".Equals(args["easetype"] as string) ? t : Mathf.Sin(t * Mathf.PI / 2);
	}

	void Update()
	{
		if (finished) return;
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!begun) { begun = true; Begin(); }
		float progress = duration <= 0 ? 1 : (elapsed - delay) / duration;
		// Only pingPong repeats here; looptype loop plays once and stops, where iTween restarts it
		// from the beginning.
		if (pingPong)
		{
			int leg = Mathf.FloorToInt(progress);
			float t = progress - leg;
			Apply(Ease(leg % 2 == 0 ? t : 1 - t));
			return;
		}
		Apply(Ease(Mathf.Min(progress, 1)));
		if (progress < 1) return;
		finished = true;
		Destroy(this);
		string callback = args["oncomplete"] as string;
		if (callback == null) return;
		GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
		if (target != null) target.SendMessage(callback);
	}
}
