// Stand-in for iTween: MoveTo (to a position, to "x"/"y"/"z", or along a "path" as a polyline) as a component on the target
// that moves it over game time (real time with "ignoretimescale"), linear or easeOutExpo, once or looping; StopByName ends a target's tweens by "name".
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutExpo, linear }
	public enum LoopType { none, loop }

	Hashtable args;
	string tweenName;
	bool isLocal, ignoreTimeScale, orientToPath, started;
	EaseType easeType = EaseType.easeOutExpo;
	LoopType loopType = LoopType.none;
	Vector3[] points;
	float[] lengths;
	float time, elapsed;

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		Hashtable h = new Hashtable();
		h.Add("position", position);
		h.Add("time", time);
		MoveTo(target, h);
	}

	// A new move replaces the one the object had. Start values are read when the tween first updates.
	public static void MoveTo(GameObject target, Hashtable args)
	{
		foreach (iTween old in target.GetComponents<iTween>()) old.Stop();
		iTween t = target.AddComponent<iTween>();
		t.args = args;
		t.tweenName = args["name"] as string;
		t.isLocal = Flag(args, "islocal");
		t.ignoreTimeScale = Flag(args, "ignoretimescale");
		t.orientToPath = Flag(args, "orienttopath");
		if (args.Contains("easetype")) t.easeType = (EaseType)args["easetype"];
		if (args.Contains("looptype")) t.loopType = (LoopType)args["looptype"];
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween t in target.GetComponents<iTween>())
			if (t.tweenName == name) t.Stop();
	}

	static bool Flag(Hashtable args, string key) { return args.Contains(key) && (bool)args[key]; }

	void Stop()
	{
		enabled = false;
		Destroy(this);
	}

	void Begin()
	{
		Vector3 now = isLocal ? transform.localPosition : transform.position;
		if (args.Contains("path"))
		{
			List<Vector3> p = new List<Vector3>();
			if (!args.Contains("movetopath") || (bool)args["movetopath"]) p.Add(now);
			p.AddRange((Vector3[])args["path"]);
			points = p.ToArray();
		}
		else
		{
			Vector3 end = args.Contains("position") ? (Vector3)args["position"] : now;
			if (args.Contains("x")) end.x = Convert.ToSingle(args["x"]);
			if (args.Contains("y")) end.y = Convert.ToSingle(args["y"]);
			if (args.Contains("z")) end.z = Convert.ToSingle(args["z"]);
			points = new Vector3[] { now, end };
		}
		lengths = new float[points.Length];
		for (int i = 1; i < points.Length; i++) lengths[i] = lengths[i - 1] + (points[i] - points[i - 1]).magnitude;
		float total = points.Length > 0 ? lengths[points.Length - 1] : 0f;
		time = args.Contains("speed") ? total / Convert.ToSingle(args["speed"]) : args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
	}

	void Update()
	{
		if (!started) { started = true; Begin(); }
		// A path of fewer than two points gives nothing to move along.
		if (points.Length < 2) { Stop(); return; }
		elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		bool done = elapsed >= time;
		float t = done ? 1f : elapsed / time;
		Place(easeType == EaseType.linear || done ? t : 1f - (float)Math.Pow(2.0, -10.0 * t));
		if (!done) return;
		if (loopType == LoopType.loop) elapsed = time > 0f ? elapsed - time : 0f;
		else Stop();
	}

	// Puts the object at fraction f of the path's length, facing along the current leg when orienttopath.
	void Place(float f)
	{
		float d = f * lengths[lengths.Length - 1];
		int i = 0;
		while (i < points.Length - 2 && lengths[i + 1] < d) i++;
		float seg = lengths[i + 1] - lengths[i];
		Vector3 pos = Vector3.Lerp(points[i], points[i + 1], seg > 0f ? (d - lengths[i]) / seg : 1f);
		if (isLocal) transform.localPosition = pos; else transform.position = pos;
		Vector3 dir = points[i + 1] - points[i];
		if (!orientToPath || dir.magnitude == 0f) return;
		if (isLocal) transform.localRotation = Quaternion.LookRotation(dir); else transform.rotation = Quaternion.LookRotation(dir);
	}
}
