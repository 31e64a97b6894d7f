// The host (the example): does what Unity's player and the user would do for the project's scripts:
// builds the chosen program's scenes in code on the engine stand-in and turns typed lines into input,
// frames and page messages; `show` prints the last frame's screen (GUI, GL lines) and the scene tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
	static readonly Dictionary<string, (Action register, int level)> programs = new Dictionary<string, (Action, int)> {
		{ "designer", (DesignerScenes.Register, 0) }, { "textures", (TextureScenes.Register, 0) },
		{ "svg", (SvgScenes.Register, 3) }, { "sandbox", (SandboxScenes.Register, 4) } };
	static readonly CultureInfo inv = CultureInfo.InvariantCulture;

	public static void Boot(string program, string folder)
	{
		if (!programs.TryGetValue(program ?? "designer", out var p))
			throw new ArgumentException("unknown program " + program + " (" + string.Join(", ", programs.Keys) + ")");
		folder = Path.GetFullPath(folder ?? ".");
		Directory.CreateDirectory(folder);
		// the player's data folder, as shipped, holds the screenshots folder that the designer saves into
		Directory.CreateDirectory(Path.Combine(folder, "screenshots"));
		Application.dataPath = folder;
		Application.persistentDataPath = folder;
		// the sandbox's scripts are editor tests (snapShot writes its file only in the editor)
		Application.isEditor = program == "sandbox";
		p.register();
		Engine.Start(p.level);
		// the player has started (scripts' Start run, the first frame shown) before a page or the user reaches it
		Engine.Step(1);
	}

	public static void Exec(string line)
	{
		line = line.Trim();
		if (line == "" || line.StartsWith("#")) return;
		int sp = line.IndexOf(' ');
		string cmd = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
		string[] a = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (cmd) {
		case "frames": Engine.Step(a.Length > 0 ? int.Parse(a[0]) : 1); break;
		case "move": Input.SetMousePosition(new Vector3(F(a[0]), F(a[1]), 0)); break;
		case "down": case "up": Input.SetMouseButton(Btn(a, 0), cmd == "down"); Engine.Step(1); break;
		case "click": Click(F(a[0]), F(a[1]), Btn(a, 2)); break;
		case "over": Over(rest); break;
		case "press": Press(rest); break;
		case "key": Input.SetKey(Key(rest), true); Engine.Step(1); Input.SetKey(Key(rest), false); Engine.Step(1); break;
		case "hold": case "release": Input.SetKey(Key(rest), cmd == "hold"); break;
		case "type": Input.AddTyped(rest.Replace("\\b", "\b")); Engine.Step(1); break;
		case "axis": Input.SetAxis(rest.Substring(0, rest.LastIndexOf(' ')), F(a[a.Length - 1])); break;
		case "send": case "broadcast": a = Words(rest); Send(a[0], a[1], a.Length > 2 ? a[2] : null, cmd == "broadcast"); break;
		case "level": Application.LoadLevel(int.Parse(a[0])); Engine.Step(1); break;
		case "quit": Application.Quit(); Engine.Step(1); break;
		case "show": Show(); break;
		default: Console.WriteLine("unknown command: " + line); break;
		}
	}

	// OBJECT METHOD [ARG]: a name with spaces is written in quotes ("Main Camera").
	static string[] Words(string s)
	{
		if (!s.StartsWith("\"")) return s.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		int q = s.IndexOf('"', 1);
		return new[] { s.Substring(1, q - 1) }.Concat(s.Substring(q + 1).Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries)).ToArray();
	}

	static float F(string s) { return float.Parse(s, inv); }
	static int Btn(string[] a, int i) { return a.Length > i ? int.Parse(a[i]) : 0; }
	static KeyCode Key(string s) { return (KeyCode)Enum.Parse(typeof(KeyCode), s, true); }

	static void Click(float x, float y, int b)
	{
		Input.SetMousePosition(new Vector3(x, y, 0));
		Input.SetMouseButton(b, true); Engine.Step(1);
		Input.SetMouseButton(b, false); Engine.Step(1);
	}

	static void Over(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null) { Console.WriteLine("no object " + name); return; }
		Vector3 c = go.collider != null ? go.collider.bounds.center : go.transform.position;
		Input.SetMousePosition(Camera.main.WorldToScreenPoint(c));
		Engine.Step(1);
	}

	// A control by its style or text (as GUIHost.Find), else by its text trimmed or its texture's name,
	// on the screen as it stands now (one frame drawn first, as the user sees it).
	static void Press(string name)
	{
		Engine.Step(1);
		Rect? r = GUIHost.Find(name);
		if (r == null)
			r = GUIHost.Drawn.LastOrDefault(d => (d.text ?? "").Trim() == name || d.texture == name)?.rect;
		if (r == null) { Console.WriteLine("no control " + name); return; }
		Click(r.Value.x + r.Value.width / 2, Screen.height - (r.Value.y + r.Value.height / 2), 0);
	}

	// As a web page's SendMessage (or BroadcastMessage to the object's hierarchy); the argument takes
	// the type of the receiving method's parameter (a number, a string; a Color written r,g,b[,a]; an
	// int[] written a,b,c). A method that returns a value has it printed.
	static void Send(string obj, string method, string arg, bool broadcast = false)
	{
		GameObject go = GameObject.Find(obj);
		if (go == null) { Console.WriteLine("no object " + obj); return; }
		MethodInfo m = null;
		Component target = null;
		foreach (MonoBehaviour s in go.GetComponents<MonoBehaviour>())
			foreach (MethodInfo mi in s.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
				if (m == null && mi.Name == method && mi.GetParameters().Length == (arg == null ? 0 : 1)) { m = mi; target = s; }
		object value = arg == null ? null : Convert(arg, m?.GetParameters()[0].ParameterType);
		if (m != null && m.ReturnType != typeof(void) && !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			Console.WriteLine(obj + "." + method + " -> " + m.Invoke(target, arg == null ? null : new[] { value }));
		else if (broadcast) go.BroadcastMessage(method, value, SendMessageOptions.DontRequireReceiver);
		else if (arg == null) go.SendMessage(method);
		else go.SendMessage(method, value);
	}

	static object Convert(string s, Type t)
	{
		if (t == typeof(string)) return s;
		if (t == typeof(int[]) || t == null && s.Contains(',') && s.Split(',').All(x => int.TryParse(x, out _)))
			return s.Split(',').Select(int.Parse).ToArray();
		if (t == typeof(Color)) {
			float[] c = s.Split(',').Select(F).ToArray();
			return new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1);
		}
		if (t != null && t != typeof(object)) return System.Convert.ChangeType(s, t, inv);
		if (int.TryParse(s, NumberStyles.Integer, inv, out int i)) return i;
		if (float.TryParse(s, NumberStyles.Float, inv, out float f)) return f;
		return s;
	}

	static string V(Vector3 v) { return "(" + N(v.x) + "," + N(v.y) + "," + N(v.z) + ")"; }
	static string N(float f) { return Math.Round(f, 3).ToString(inv); }

	static void Show()
	{
		foreach (GUIRecord d in GUIHost.Drawn)
			Console.WriteLine("gui " + d.kind + " (" + N(d.rect.x) + "," + N(d.rect.y) + "," + N(d.rect.width) + "," + N(d.rect.height) + ") \""
				+ (d.text ?? "").Replace("\n", "\\n") + "\"" + (d.style != null ? " style=" + d.style : "") + (d.texture != null ? " tex=" + d.texture : ""));
		foreach (var l in GL.Lines) Console.WriteLine("gl " + V(l.a) + "-" + V(l.b));
		foreach (GameObject go in Engine.Roots()) Tree(go.transform, "");
	}

	static void Tree(Transform t, string indent)
	{
		GameObject go = t.gameObject;
		string s = indent + go.name + " " + V(t.position);
		if (t.eulerAngles != Vector3.zero) s += " rot" + V(t.eulerAngles);
		if (t.localScale != Vector3.one) s += " scale" + V(t.localScale);
		if (go.tag != null && go.tag != "Untagged") s += " tag=" + go.tag;
		if (!go.active) s += " INACTIVE";
		foreach (Component c in go.GetComponents<Component>()) {
			if (c is Transform) continue;
			s += " " + c.GetType().Name;
			if (c is Behaviour b && !b.enabled || c is Renderer r0 && !r0.enabled || c is Collider c0 && !c0.enabled) s += "(off)";
			if (c is Collider k && k.isTrigger) s += "(trigger)";
			if (c is MeshFilter mf && mf.sharedMesh != null) s += "[" + mf.sharedMesh.vertices.Length + "v " + V(mf.sharedMesh.bounds.size) + "]";
			if (c is Renderer r)
				s += "[" + string.Join(" ", r.sharedMaterials.Select(m => m == null ? "-" : m.name + ":" + (m.mainTexture != null ? m.mainTexture.name : "-")
					+ (m.color != Color.white ? "#" + N(m.color.r) + "," + N(m.color.g) + "," + N(m.color.b) + "," + N(m.color.a) : ""))) + "]";
		}
		Console.WriteLine(s);
		foreach (Transform ch in t) Tree(ch, indent + "  ");
	}
}
