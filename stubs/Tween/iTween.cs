// Stand-in for the iTween tweening library (a Unity asset, not available here): each tween is a
// component on the tweened object that advances by game time in Update.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { linear, easeOutQuad, easeInOutQuad, easeInBack, easeOutBack, easeOutExpo, punch }
	public enum LoopType { none, loop, pingPong }

	static readonly List<iTween> running = new List<iTween>();

	string kind;       // move, moveby, scale, rotate, rotateby, punchscale
	Hashtable args;
	float time, delay, elapsed;
	bool begun, waiting = true, reverse, local, stopped;
	EaseType ease;
	LoopType loop;
	Vector3 from, to;

	public static Hashtable Hash(params object[] args) {
		Hashtable h = new Hashtable();
		// An odd last argument is dropped silently; iTween logs an error for an odd count.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	/// <summary>
	/// Does nothing here; iTween's Init runs a zero MoveBy on the target.
	/// </summary>
	public static void Init(GameObject target) { }

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, "moveby", args); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void RotateTo(GameObject target, Vector3 rotation, float time) { RotateTo(target, Hash("rotation", rotation, "time", time)); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotate", args); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, "rotateby", args); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, "punchscale", args); }

	// Ends every tween on the object (not its children).
	public static void Stop(GameObject target) {
		foreach (iTween t in running.ToArray())
			if (t == null || t.gameObject == target) t.Dispose();
	}

	static void Launch(GameObject target, string kind, Hashtable raw) {
		// Later steps read only time, delay, speed, easetype, looptype, islocal, the oncomplete
		// keys, the value keys and x, y, z; keys such as onstart or onupdate, which iTween calls,
		// do nothing here.
		Hashtable a = new Hashtable();
		foreach (DictionaryEntry e in raw) a[e.Key.ToString().ToLowerInvariant()] = e.Value;
		// A new tween of the same kind replaces the running one, as iTween's conflict check does.
		string group = Group(kind);
		foreach (iTween old in running.ToArray())
			if (old == null || (old.gameObject == target && Group(old.kind) == group)) old.Dispose();
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = a;
		t.time = a.Contains("time") ? Convert.ToSingle(a["time"]) : 1f;
		t.delay = a.Contains("delay") ? Convert.ToSingle(a["delay"]) : 0f;
		t.ease = kind == "punchscale" ? EaseType.punch : a.Contains("easetype") ? Parse<EaseType>(a["easetype"], EaseType.linear) : EaseType.easeOutExpo;
		t.loop = a.Contains("looptype") ? Parse<LoopType>(a["looptype"], LoopType.none) : LoopType.none;
		t.local = a.Contains("islocal") && Convert.ToBoolean(a["islocal"]);
		running.Add(t);
	}

	static string Group(string kind) { return kind.StartsWith("move") ? "move" : kind.StartsWith("rotate") ? "rotate" : kind; }

	static T Parse<T>(object v, T fallback) where T : struct {
		if (v is T) return (T)v;
		T r;
		return Enum.TryParse(v.ToString(), true, out r) ? r : fallback;
	}

	void Dispose() {
		stopped = true;
		running.Remove(this);
		if (this != null) Destroy(this);
	}

	Vector3 Arg(string key, Vector3 start) {
		if (args.Contains(key)) return (Vector3)args[key];
		Vector3 v = start;
		if (args.Contains("x")) v.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) v.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) v.z = Convert.ToSingle(args["z"]);
		return v;
	}

	// Takes the start and end values when the first delay is over, as iTween does.
	void Begin() {
		switch (kind) {
		case "move": from = local ? transform.localPosition : transform.position; to = Arg("position", from); break;
		case "moveby": from = transform.position; to = from + Arg("amount", Vector3.zero); break;
		case "scale": from = transform.localScale; to = Arg("scale", from); break;
		// Always world angles: islocal is read only by move, while iTween's RotateTo also honours
		// it.
		case "rotate": from = transform.eulerAngles; to = Arg("rotation", from); break;
		case "rotateby": from = transform.eulerAngles; to = from + Arg("amount", Vector3.zero) * 360f; break;
		case "punchscale": from = transform.localScale; to = Arg("amount", Vector3.zero); break;
		}
		if (args.Contains("speed") && !args.Contains("time")) time = Vector3.Distance(from, to) / Convert.ToSingle(args["speed"]);
		begun = true;
	}

	void Apply(float p) {
		if (kind == "punchscale") {
			transform.localScale = from + new Vector3(Punch(to.x, p), Punch(to.y, p), Punch(to.z, p));
			return;
		}
		float e = Ease(ease, p);
		Vector3 v = new Vector3(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e);
		switch (kind) {
		case "move": if (local) transform.localPosition = v; else transform.position = v; break;
		case "moveby": transform.position = v; break;
		case "scale": transform.localScale = v; break;
		// Euler angles are blended straight, so a turn from 350 to 10 degrees goes 340 degrees the
		// long way; iTween takes the shorter way round each axis.
		case "rotate": case "rotateby": transform.eulerAngles = v; break;
		}
	}

	void Update() {
		if (stopped) return;
		if (waiting) {
			delay -= Time.deltaTime;
			if (delay > 0) return;
			if (!begun) Begin();
			waiting = false;
			elapsed = -delay;
		} else {
			elapsed += Time.deltaTime;
		}
		if (elapsed < time) {
			Apply(reverse ? 1 - elapsed / time : elapsed / time);
			return;
		}
		Apply(reverse ? 0 : 1);
		if (loop == LoopType.none) Dispose();
		else if (loop == LoopType.pingPong) { reverse = !reverse; elapsed = 0; }
		else { elapsed = 0; Apply(0); if (args.Contains("delay")) { delay = Convert.ToSingle(args["delay"]); waiting = true; } }
		if (args.Contains("oncomplete")) {
			GameObject target = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
			if (target != null) target.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}

	static float Punch(float amplitude, float value) {
		if (value <= 0 || value >= 1) return 0;
		const float period = 0.3f;
		return amplitude * MathF.Pow(2, -10 * value) * MathF.Sin(value * (2 * MathF.PI) / period);
	}

	static float Ease(EaseType type, float t) {
		const float s = 1.70158f;
		switch (type) {
		case EaseType.easeOutQuad: return t * (2 - t);
		case EaseType.easeInOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
		case EaseType.easeInBack: return t * t * ((s + 1) * t - s);
		case EaseType.easeOutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
		case EaseType.easeOutExpo: return t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
		default: return t;
		}
	}
}
