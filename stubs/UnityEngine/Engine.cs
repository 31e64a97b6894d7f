// Stand-in for Unity's player loop (headless engine stand-in): the host side (levels built by
// registered builders, frames stepped by the host, reset), Time, the scene's objects and scripts, messages sent by
// reflection, coroutines, pending destroys and level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
public enum Space { World, Self }

// Fixed steps, so runs repeat exactly.
public static class Time {
	public static float deltaTime => 0.02f;
	/// <summary>
	/// Unity's Time.time and deltaTime follow the real clock; here time moves only when the host
	/// calls Step, by 0.02 a frame, so after 50 frames it is 1.
	/// </summary>
	public static float time => frameCount * 0.02f;
	public static int frameCount { get; internal set; }
}

public static class Engine {
	static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
	internal static readonly List<GameObject> objects = new List<GameObject>();      // in creation order
	internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>(); // in creation order
	internal static readonly List<Coroutine> routines = new List<Coroutine>();
	internal static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
	static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
	static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
	internal static bool building;   // a level builder runs: Awake and OnEnable wait for its end
	static int pendingLevel = -1, frame;

	public static bool Running = true;
	public static int loadedLevel { get; private set; }
	public static bool isLoadingLevel => pendingLevel >= 0;
	public static bool HasLevel(int index) => levels.ContainsKey(index);
	public static void RegisterLevel(int index, Action build) => levels[index] = build;
	public static void Start(int level) => Build(level);
	internal static void LoadLevel(int index) {
		if (HasLevel(index)) pendingLevel = index;
		else Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
	}

	public static void MarkPrefab(GameObject go) => go.prefab = true;
	public static IEnumerable<GameObject> Roots() => objects.Where(g => g.transform.par is null && !g.prefab).ToList();
	public static void SendToAll(string method, object arg) {
		foreach (MonoBehaviour s in scripts.ToArray()) if (!s.destroyed && Live(s.go)) Invoke(s, method, arg);
	}

	public static void Reset() {
		foreach (GameObject g in objects) {
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
		}
		objects.Clear(); scripts.Clear(); routines.Clear(); pendingDestroy.Clear(); levels.Clear();
		building = false; pendingLevel = -1; loadedLevel = 0; frame = 0; Time.frameCount = 0; Running = true; Object.lastId = 0;
		Input.Reset(); GUIHost.Reset(); GL.Reset(); Physics.Reset(); Application.Reset();
	}

	static void Build(int level) {
		loadedLevel = level;
		building = true;
		try { levels[level](); } finally { building = false; }
		foreach (MonoBehaviour s in scripts.ToArray()) if (!s.awoken && !s.destroyed && Live(s.go)) Wake(s);
	}

	public static void Step(int frames = 1) {
		for (int n = 0; n < frames && Running; n++) {
			frame++;
			Input.BeginFrame();
			Starts();
			GUIHost.BeginFrame();
			// Unity calls OnGUI after LateUpdate and rendering, and several times a frame (a
			// Layout event, then one per input event and a Repaint); here each script's OnGUI runs
			// once, before Update, with the frame's single event.
			foreach (MonoBehaviour s in Each())
				if (Method(s.GetType(), "OnGUI", false) != null) { GUIHost.BeforeOnGUI(); Invoke(s, "OnGUI", null); }
			GUIHost.EndFrame();
			Physics.MouseEvents();
			Starts();
			// No FixedUpdate is sent in this loop, unlike Unity's, which calls it on its own
			// fixed-time schedule.
			foreach (MonoBehaviour s in Each()) Invoke(s, "Update", null);
			Resume(false);
			foreach (MonoBehaviour s in Each()) Invoke(s, "LateUpdate", null);
			Physics.CheckTriggers();
			GL.BeginFrame();
			foreach (MonoBehaviour s in Each()) if (s.GetComponent<Camera>() is Camera c && c.enabled) Invoke(s, "OnPostRender", null);
			Resume(true);
			Application.EndOfFrame();
			EndFrame();
		}
	}

	// the started, enabled scripts of live objects, each checked again when it comes
	static IEnumerable<MonoBehaviour> Each() {
		foreach (MonoBehaviour s in scripts.ToArray()) if (s.started && s.enabled && !s.destroyed && Live(s.go)) yield return s;
	}

	static void Starts() {
		for (bool more = true; more;) {
			more = false;
			foreach (MonoBehaviour s in scripts.ToArray())
				if (!s.started && s.awoken && s.enabled && !s.destroyed && Live(s.go)) { s.started = more = true; Invoke(s, "Start", null); }
		}
	}

	static void EndFrame() {
		for (int i = 0; i < pendingDestroy.Count;) {
			var (o, at) = pendingDestroy[i];
			if (at > Time.time + 1e-5f) { i++; continue; }
			pendingDestroy.RemoveAt(i);
			Kill(o);
		}
		if (pendingLevel >= 0) {
			int level = pendingLevel;
			pendingLevel = -1;
			foreach (GameObject g in objects.ToArray()) if (g.transform.par is null && !g.prefab && !g.keep) Kill(g);
			Build(level);
			SendToAll("OnLevelWasLoaded", level);
		}
		Time.frameCount++;
	}

	// --- the scene: liveness, activation, destruction

	internal static bool Active(GameObject g) {
		for (Transform t = g.transform; !(t is null); t = t.par) if (!t.go.self) return false;
		return true;
	}
	// in the scene (not destroyed, not a prefab) and active with all its parents
	internal static bool Live(GameObject g) {
		if (g is null || g.destroyed) return false;
		for (Transform t = g.transform; !(t is null); t = t.par) if (!t.go.self || t.go.prefab) return false;
		return true;
	}
	internal static IEnumerable<GameObject> Tree(GameObject g, bool activeOnly) {
		if (activeOnly && !g.self) yield break;
		yield return g;
		foreach (Transform k in g.transform.kids.ToArray()) foreach (GameObject x in Tree(k.go, activeOnly)) yield return x;
	}
	static List<MonoBehaviour> LiveScripts(GameObject g) =>
		Tree(g, true).Where(Live).SelectMany(x => x.components).OfType<MonoBehaviour>().ToList();

	// Runs a change of activation or parent; scripts that leave the live scene get OnDisable and lose their
	// coroutines, those that join it get Awake (the first time) and OnEnable.
	internal static void Change(GameObject g, Action change) {
		if (building) { change(); return; }
		var before = new HashSet<MonoBehaviour>(LiveScripts(g).Where(s => s.awoken));
		change();
		foreach (MonoBehaviour s in before)
			if (!Live(s.go)) { if (s.enabled) Invoke(s, "OnDisable", null); Stop(s); }
		foreach (MonoBehaviour s in LiveScripts(g)) if (!before.Contains(s) && !s.destroyed && Live(s.go)) Wake(s);
	}

	internal static void Wake(MonoBehaviour s) {
		if (!s.awoken) { s.awoken = true; Invoke(s, "Awake", null); }
		if (s.enabled && !s.destroyed && Live(s.go)) Invoke(s, "OnEnable", null);
	}

	internal static void Kill(Object o) {
		if (o is null || o.destroyed) return;
		if (o is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
		if (o is GameObject g) {
			bool live = Live(g);
			foreach (MonoBehaviour s in g.components.OfType<MonoBehaviour>().ToArray()) Retire(s, live);
			foreach (Transform k in g.transform.kids.ToArray()) Kill(k.go);
			g.transform.par?.kids.Remove(g.transform);
			foreach (Component c in g.components) c.destroyed = true;
			objects.Remove(g);
		} else if (o is Component c) {
			if (c is MonoBehaviour m) Retire(m, Live(c.go));
			c.go.components.Remove(c);
		}
		o.destroyed = true;
	}
	static void Retire(MonoBehaviour s, bool live) {
		if (live && s.awoken && s.enabled) Invoke(s, "OnDisable", null);
		if (s.awoken) Invoke(s, "OnDestroy", null);
		Stop(s);
		scripts.Remove(s);
	}

	// --- coroutines

	internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine) {
		if (routine == null) return null;
		if (!Live(owner.go)) {
			Debug.LogError("Coroutine couldn't be started because the game object '" + owner.go?.name + "' is inactive!");
			return null;
		}
		var c = new Coroutine { owner = owner, routine = routine };
		routines.Add(c);
		Advance(c);
		return c;
	}
	internal static void Stop(MonoBehaviour s) {
		foreach (Coroutine c in routines) if (ReferenceEquals(c.owner, s)) c.done = true;
	}
	static void Advance(Coroutine c) {
		bool more = false;
		try { more = c.routine.MoveNext(); } catch (Exception e) { Log(e); }
		if (!more || c.owner.destroyed) {
			c.done = true;   // one waiting for this coroutine goes on at once
			foreach (Coroutine x in routines.ToArray()) if (!x.done && ReferenceEquals(x.wait, c)) Advance(x);
			return;
		}
		c.wait = c.routine.Current;
		c.frame = frame;
		if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
	}
	// the coroutines due now: those waiting for this frame's end, or the others whose wait is over
	static void Resume(bool endOfFrame) {
		foreach (Coroutine c in routines.ToArray())
			if (!c.done && (c.wait is WaitForEndOfFrame) == endOfFrame && (endOfFrame || frame > c.frame && Ready(c))) Advance(c);
		routines.RemoveAll(c => c.done);
	}
	static bool Ready(Coroutine c) {
		switch (c.wait) {
			case WaitForSeconds _: return Time.time >= c.until - 1e-5f;
			case Coroutine o: return o.done;
			case WWW w: return w.isDone;
			default: return true;   // null or a number: a frame
		}
	}

	// --- messages by reflection (any access, with or without the argument)

	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	internal static MethodInfo Method(Type type, string name, bool withArg) {
		if (methods.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
		var all = new List<MethodInfo>();
		for (Type t = type; t != null; t = t.BaseType)
			all.AddRange(t.GetMethods(Any).Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1));
		found = all.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? all.FirstOrDefault();
		return methods[(type, name, withArg)] = found;
	}

	// true if the script has the method; an IEnumerator it returns runs as a coroutine
	public static bool Invoke(Component script, string method, object arg) {
		MethodInfo m = Method(script.GetType(), method, arg != null);
		if (m == null) return false;
		if (Call(script, m, arg) is IEnumerator e && script is MonoBehaviour mb) Run(mb, e);
		return true;
	}
	internal static object Call(Component script, MethodInfo m, object arg) {
		try {
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1) {
				Type pt = ps[0].ParameterType;
				if (arg == null) arg = pt.IsValueType ? Activator.CreateInstance(pt) : null;
				else if (!pt.IsInstanceOfType(arg) && arg is IConvertible && pt.IsPrimitive) arg = Convert.ChangeType(arg, pt);
				args = new[] { arg };
			}
			return m.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
		} catch (Exception e) { Log(e); return null; }
	}
	static void Log(Exception e) => Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);

	internal static void Send(IEnumerable<GameObject> targets, string method, object arg, SendMessageOptions options) {
		bool got = false;
		foreach (GameObject g in targets.ToList())
			if (Live(g)) foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour && !c.destroyed) got |= Invoke(c, method, arg);
		if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
	}

	internal static bool Named(Type t, string name) {
		for (; t != null; t = t.BaseType) if (t.Name == name) return true;
		return false;
	}
	internal static Type FindType(string name) {
		if (types.TryGetValue(name, out Type found)) return found;
		foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
			Type[] ts;
			try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
			found = ts.FirstOrDefault(x => typeof(Component).IsAssignableFrom(x) && (x.Name == name || x.FullName == name));
			if (found != null) return types[name] = found;
		}
		return null;
	}
}
}
