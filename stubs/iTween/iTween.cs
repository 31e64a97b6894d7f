// Stand-in for the iTween add-on (headless engine stand-in): RotateBy and MoveFrom
// run as an iTween component on the target that advances by Time.deltaTime in its Update, eases the
// motion and at the end sends oncomplete to oncompletetarget (or to the target).
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Hashtable args;
	bool rotate, local;
	Vector3 from, to, done;
	float time, delay, run;

	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, true); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, false); }

	static float F(object o) => Convert.ToSingle(o, CultureInfo.InvariantCulture);

	// Keys are read without regard to case ("easeType" or "easetype").
	static void Launch(GameObject target, Hashtable args, bool rotate)
	{
		Hashtable a = new Hashtable(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry e in args) a[e.Key] = e.Value;
		iTween t = (iTween)target.AddComponent(typeof(iTween));
		t.args = a; t.rotate = rotate;
		t.time = a.ContainsKey("time") ? F(a["time"]) : 1f;
		t.delay = a.ContainsKey("delay") ? F(a["delay"]) : 0f;
		t.local = a.ContainsKey("islocal") && (bool)a["islocal"];
		Transform tr = target.transform;
		Vector3 v = rotate ? Vector3.zero : t.local ? tr.localPosition : tr.position;
		if (a.ContainsKey("x")) v.x = F(a["x"]);
		if (a.ContainsKey("y")) v.y = F(a["y"]);
		if (a.ContainsKey("z")) v.z = F(a["z"]);
		if (rotate) { t.from = Vector3.zero; t.to = v * 360f; }
		else { t.to = t.local ? tr.localPosition : tr.position; t.from = v; t.Place(v); }
	}

	void Place(Vector3 p) { if (local) transform.localPosition = p; else transform.position = p; }

	static float Ease(string name, float t)
	{
		switch ((name ?? "easeOutExpo").ToLowerInvariant())
		{
			case "easeoutcubic": t--; return t * t * t + 1;
			default: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
		}
	}

	public void Update()
	{
		run += Time.deltaTime;
		if (run <= delay) return;
		float p = time > 0 ? Mathf.Clamp01((run - delay) / time) : 1f, e = p >= 1 ? 1 : Ease(args["easetype"] as string, p);
		Vector3 v = from + (to - from) * e;
		if (rotate) { transform.localRotation = transform.localRotation * Quaternion.Euler(v - done); done = v; }
		else Place(v);
		if (p < 1) return;
		Destroy(this);
		if (args["oncomplete"] is string msg)
			(args["oncompletetarget"] as GameObject ?? gameObject).SendMessage(msg, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
	}
}
