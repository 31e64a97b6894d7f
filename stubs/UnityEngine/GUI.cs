// Stand-in for Unity's immediate-mode GUI (headless engine stand-in): GUI,
// GUILayout, GUILayoutOption, GUIUtility, and the host side GUIHost. Nothing is painted: each control
// is recorded in GUIHost.Drawn with its visible screen rect (GUI space, origin top left, clipped by
// its groups, scroll views and windows) and reacts to the frame's Event.current.
// A press goes to the control that was topmost under the mouse in the previous frame (windows above
// the rest by their order, then lower GUI.depth, then the control drawn last; DragWindow and a
// window's background below that window's controls, so a press anywhere in a window stays in it);
// with no previous frame the first control drawn under the mouse takes it. Button, Toggle and SelectionGrid,
// as Unity's, become hot on the press and act on the release over them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIRecord { public string kind, text, style, texture; public Rect rect; }

	public static class GUIUtility
	{
		public static int hotControl { get; set; }
	}

	public static class GUIHost
	{
		public static List<GUIRecord> Drawn = new List<GUIRecord>();

		public static Rect? Find(string styleOrText)
		{
			for (int i = Drawn.Count - 1; i >= 0; i--)
				if (Drawn[i].style == styleOrText || Drawn[i].text == styleOrText)
					return Drawn[i].rect;
			return null;
		}

		static float downTime = -1e9f;
		static Vector2 downPos;
		static int clicks;

		internal static void BeginFrame()
		{
			Drawn.Clear();
			Vector3 m = Input.mousePosition;
			Vector2 mp = new Vector2(m.x, Screen.height - m.y);
			// Unity gives OnGUI a Layout event and a Repaint every frame, plus one event per
			// input; here a frame has exactly one event, which is Repaint only when there is no
			// press, release, key, drag or wheel, and Layout never comes.
			Event e = new Event { mouse = mp, type = EventType.Repaint, shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) };
			string typed = Input.inputString ?? "";
			float wheel = Input.GetAxis("Mouse ScrollWheel");
			// Only the left button reaches the GUI here; Unity also sends MouseDown, MouseUp and
			// MouseDrag for the other buttons, with Event.button telling which.
			if (Input.GetMouseButtonDown(0))
			{
				bool again = Time.time - downTime <= 0.3f + 1e-4f && Math.Abs(mp.x - downPos.x) < 4 && Math.Abs(mp.y - downPos.y) < 4;
				clicks = again ? clicks + 1 : 1;
				downTime = Time.time;
				downPos = mp;
				e.type = EventType.MouseDown;
				e.clickCount = clicks;
			}
			else if (Input.GetMouseButtonUp(0))
				e.type = EventType.MouseUp;
			else if (Input.keysDownThisFrame.Count > 0 || typed.Length > 0)
			{
				e.type = EventType.KeyDown;
				// Unity sends one KeyDown for each key and each typed character, with
				// Event.character set; here a single KeyDown carries only the frame's first key,
				// and text fields read Input.inputString directly.
				e.keyCode = Input.keysDownThisFrame.Count > 0 ? Input.keysDownThisFrame[0] : KeyCode.None;
			}
			else if (Input.GetMouseButton(0) && (mp.x != GUI.lastMouse.x || mp.y != GUI.lastMouse.y))
				e.type = EventType.MouseDrag;
			else if (wheel != 0)
			{
				e.type = EventType.ScrollWheel;
				e.wheel = wheel;
			}
			// One event a frame for every OnGUI call; a control that takes it marks it Used.
			Event.current = e;
			GUI.BeginFrame(e);
		}

		internal static void BeforeOnGUI() { GUI.BeforeOnGUI(); }
		internal static void EndFrame() { GUI.EndFrame(); }

		internal static void Reset()
		{
			Drawn.Clear();
			downTime = -1e9f;
			clicks = 0;
			Event.current = new Event { type = EventType.Repaint };
			GUI.Reset();
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		struct Frame { public Vector2 o; public Rect clip; }
		class Hit { public int id, win, cls, depth, seq; public Rect vis; }

		static GUISkin current, fallback;
		public static GUISkin skin { get { return current ?? (current = fallback ?? (fallback = new GUISkin { name = "default" })); } set { current = value; } }
		public static int depth { get; set; }
		public static bool enabled { get; set; } = true;
		public static bool changed { get; set; }
		public static string tooltip { get; set; } = "";

		static readonly List<Frame> frames = new List<Frame>();
		static List<Hit> hits = new List<Hit>(), lastHits = new List<Hit>();
		static readonly List<int> zorder = new List<int>();
		static readonly HashSet<int> shown = new HashSet<int>();
		static readonly Dictionary<string, int> names = new Dictionary<string, int>();
		internal static readonly Dictionary<(float, float, float, float), float> extents = new Dictionary<(float, float, float, float), float>();
		internal static Vector2 lastMouse;
		static int target, kbd, seq, win = -1, pressWin = -1;
		static bool kbdSeen;
		static string nextName;
		static Rect winRect;
		static Vector2 winO;
		// Set by Ctl: the control's id and record.
		static int cid;
		static Rect cvis;
		static GUIRecord crec;

		static Event E { get { return Event.current; } }
		internal static Vector2 Origin { get { return frames.Count > 0 ? frames[frames.Count - 1].o : new Vector2(0, 0); } }
		static Rect Screen0 { get { return new Rect(0, 0, Screen.width, Screen.height); } }

		internal static void BeginFrame(Event e)
		{
			target = 0;
			if (e.type == EventType.MouseDown)
			{
				Hit best = null;
				foreach (Hit h in lastHits)
					if (In(h.vis, e.mouse) && (best == null || Key(h).CompareTo(Key(best)) < 0))
						best = h;
				if (best != null)
					target = best.id;
			}
			hits = new List<Hit>();
			names.Clear();
			shown.Clear();
			seq = 0;
			kbdSeen = false;
			if (!Input.GetMouseButton(0) && e.type != EventType.MouseUp)
				GUIUtility.hotControl = 0;
			BeforeOnGUI();
		}

		internal static void BeforeOnGUI()
		{
			current = null;
			enabled = true;
			changed = false;
			depth = 0;
			tooltip = "";
			win = -1;
			winO = new Vector2(0, 0);
			nextName = null;
			frames.Clear();
			frames.Add(new Frame { o = new Vector2(0, 0), clip = Screen0 });
			GUILayout.Start(Screen0);
		}

		internal static void EndFrame()
		{
			lastHits = hits;
			zorder.RemoveAll(id => !shown.Contains(id));
			if (!kbdSeen)
				kbd = 0;
			if (!Input.GetMouseButton(0))
				GUIUtility.hotControl = 0;
			lastMouse = E.mouse;
			BeforeOnGUI();
		}

		internal static void Reset()
		{
			current = fallback = null;
			hits.Clear();
			lastHits.Clear();
			zorder.Clear();
			extents.Clear();
			lastMouse = new Vector2(0, 0);
			GUIUtility.hotControl = kbd = target = 0;
			BeforeOnGUI();
		}

		static (int, int, int, int, int) Key(Hit h)
		{
			int z = h.win < 0 ? int.MaxValue : zorder.IndexOf(h.win);
			return (z < 0 ? int.MaxValue - 1 : z, h.depth, h.win, h.cls, -h.seq);
		}

		static bool In(Rect r, Vector2 p) { return r.width > 0 && r.height > 0 && p.x >= r.x && p.y >= r.y && p.x < r.x + r.width && p.y < r.y + r.height; }

		internal static Rect Cut(Rect a, Rect b)
		{
			float x0 = Math.Max(a.x, b.x), y0 = Math.Max(a.y, b.y);
			return new Rect(x0, y0, Math.Max(0, Math.Min(a.x + a.width, b.x + b.width) - x0), Math.Max(0, Math.Min(a.y + a.height, b.y + b.height) - y0));
		}

		internal static Rect Scr(Rect r) { Vector2 o = Origin; return new Rect(r.x + o.x, r.y + o.y, r.width, r.height); }
		static Rect Clip { get { return frames[frames.Count - 1].clip; } }
		static void Push(Vector2 o, Rect clip) { frames.Add(new Frame { o = o, clip = clip }); }
		static void Pop() { if (frames.Count > 1) frames.RemoveAt(frames.Count - 1); }

		static GUIRecord Rec(string kind, Rect vis, GUIContent c, GUIStyle st)
		{
			if (vis.width <= 0 || vis.height <= 0)
				return null;
			GUIRecord r = new GUIRecord { kind = kind, text = c != null ? c.text : null, style = st != null ? st.name : null, texture = c != null && c.image != null ? c.image.name : null, rect = vis };
			GUIHost.Drawn.Add(r);
			return r;
		}

		// Records a control (local rect r) and tells whether it takes this frame's press. live: it
		// can be pressed; cls: 0 a control, 1 DragWindow, 2 a window's background.
		static bool Ctl(string kind, Rect r, GUIContent c, GUIStyle st, bool live, bool rec = true, int id = 0, int cls = 0)
		{
			Rect sr = Scr(r);
			cvis = Cut(sr, Clip);
			if (id == 0)
				id = HashCode.Combine(kind, win, sr.x - winO.x, sr.y - winO.y, sr.width, sr.height) | 1;
			cid = id;
			if (nextName != null)
			{
				names[nextName] = id;
				nextName = null;
			}
			if (id == kbd)
				kbdSeen = true;
			bool over = In(cvis, E.mouse);
			if (over && c != null && !string.IsNullOrEmpty(c.tooltip))
				tooltip = c.tooltip;
			crec = rec ? Rec(kind, cvis, c, st) : null;
			if (!live || !enabled || cvis.width <= 0 || cvis.height <= 0)
				return false;
			hits.Add(new Hit { id = id, win = win, cls = cls, depth = depth, seq = seq++, vis = cvis });
			if (!over || E.type != EventType.MouseDown || (target != 0 && target != id))
				return false;
			GUIUtility.hotControl = id;
			pressWin = win;
			E.Use();
			return true;
		}

		public static void Label(Rect position, string text) { Label(position, new GUIContent(text), skin.label); }
		public static void Label(Rect position, Texture image) { Label(position, new GUIContent(image), skin.label); }
		public static void Label(Rect position, GUIContent content) { Label(position, content, skin.label); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Ctl("label", position, content, style, false); }

		public static void Box(Rect position, string text) { Box(position, new GUIContent(text), skin.box); }
		public static void Box(Rect position, GUIContent content) { Box(position, content, skin.box); }
		public static void Box(Rect position, string text, GUIStyle style) { Box(position, new GUIContent(text), style); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { Ctl("box", position, content, style, false); }

		public static void DrawTexture(Rect position, Texture image) { Ctl("texture", position, new GUIContent(image), null, false); }

		public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text), skin.button); }
		public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
		// The release over the control that the press made hot.
		static bool Clicked(string kind, Rect r, GUIContent c, GUIStyle st, bool rec = true)
		{
			Ctl(kind, r, c, st, true, rec);
			return enabled && E.type == EventType.MouseUp && GUIUtility.hotControl == cid && In(cvis, E.mouse);
		}

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			if (!Clicked("button", position, content, style))
				return false;
			changed = true;
			return true;
		}

		public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, text, skin.toggle); }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
		{
			if (!Clicked("toggle", position, new GUIContent(text), style))
				return value;
			changed = true;
			return !value;
		}

		public static string TextField(Rect position, string text) { return TextField(position, text, -1, skin.textField); }
		public static string TextField(Rect position, string text, int maxLength) { return TextField(position, text, maxLength, skin.textField); }
		public static string TextField(Rect position, string text, GUIStyle style) { return TextField(position, text, -1, style); }
		// Focus comes with a click; the focused field takes the frame's typed characters ('\b' erases).
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
		{
			string s = text ?? "";
			if (Ctl("textfield", position, new GUIContent(s), style, true))
			{
				kbd = cid;
				kbdSeen = true;
			}
			// Unity's TextField keeps a cursor and selection and handles arrow keys, deletion at
			// the cursor and the clipboard; here characters from Input.inputString are only
			// appended at the end and '\b' drops the last one, in any frame the field has focus,
			// whatever the event.
			if (cid == kbd && enabled)
				foreach (char ch in Input.inputString ?? "")
					if (ch == '\b')
						s = s.Length > 0 ? s.Substring(0, s.Length - 1) : s;
					else if (ch >= ' ')
						s += ch;
			if (maxLength >= 0 && s.Length > maxLength)
				s = s.Substring(0, maxLength);
			if (s != (text ?? ""))
				changed = true;
			if (crec != null)
				crec.text = s;
			return s;
		}

		public static int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount) { return SelectionGrid(position, selected, contents, xCount, skin.button); }
		// One cell per content, xCount a row; each cell is recorded as a "grid" record.
		public static int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount, GUIStyle style)
		{
			int n = contents == null ? 0 : contents.Length, cols = Math.Max(1, xCount), rows = (n + cols - 1) / cols;
			if (n == 0)
				return selected;
			float cw = position.width / cols, ch = position.height / rows;
			bool press = Clicked("grid", position, null, style, false);
			for (int i = 0; i < n; i++)
			{
				Rect vis = Cut(Scr(new Rect(position.x + i % cols * cw, position.y + i / cols * ch, cw, ch)), Clip);
				if (In(vis, E.mouse) && !string.IsNullOrEmpty(contents[i].tooltip))
					tooltip = contents[i].tooltip;
				Rec("grid", vis, contents[i], style);
			}
			if (!press)
				return selected;
			Vector2 m = E.mousePosition;
			int idx = (int)((m.y - position.y) / ch) * cols + (int)((m.x - position.x) / cw);
			if (idx >= n)
				return selected;
			changed = true;
			return idx;
		}

		public static void BeginGroup(Rect position) { Rect sr = Scr(position); Push(new Vector2(sr.x, sr.y), Cut(sr, Clip)); }
		public static void EndGroup() { Pop(); }

		// The content moves by the scroll position (kept within the content) and is clipped to the
		// view; the mouse wheel over the view scrolls it (0.1 = 60 px).
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			Rect sr = Scr(position), clip = Cut(sr, Clip);
			float x = scrollPosition.x, y = scrollPosition.y;
			if (E.type == EventType.ScrollWheel && In(clip, E.mouse))
			{
				y -= E.wheel * 600;
				E.Use();
			}
			x = Math.Max(0, Math.Min(x, viewRect.width - position.width));
			y = Math.Max(0, Math.Min(y, viewRect.height - position.height));
			// Unity draws scrollbars when the content is larger than the view and gives them room
			// inside it; here none are drawn or reserved, so only the wheel or a new
			// scrollPosition from the caller moves the content.
			Push(new Vector2(sr.x - x, sr.y - y), clip);
			return new Vector2(x, y);
		}
		public static void EndScrollView() { Pop(); }

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return Window(id, clientRect, func, text, skin.window); }
		// The window sits in screen space; its function runs at once with the content offset to it
		// and clipped by it, and, as if it ran after the caller's OnGUI, leaves the caller's
		// GUI.changed as it was. The rect comes back, moved if DragWindow dragged it.
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			Rect vis = Cut(clientRect, Screen0);
			Rec("window", vis, new GUIContent(text), style);
			shown.Add(id);
			if (!zorder.Contains(id))
				zorder.Insert(0, id);
			int w0 = win, f0 = frames.Count, p0 = pressWin;
			Rect r0 = winRect;
			Vector2 o0 = winO;
			bool en = enabled, ch = changed;
			win = id;
			winRect = clientRect;
			winO = new Vector2(clientRect.x, clientRect.y);
			Push(winO, vis);
			GUILayout.Push(new Rect(0, 0, clientRect.width, clientRect.height), false, id);
			pressWin = -1;
			try
			{
				func(id);
			}
			finally
			{
				Rect res = winRect;
				frames.RemoveRange(f0 + 1, frames.Count - f0 - 1);
				enabled = true;
				bool bg = Ctl("window", new Rect(0, 0, clientRect.width, clientRect.height), null, null, true, false, HashCode.Combine("window", id) | 1, 2);
				if (bg || pressWin == id)
					BringWindowToFront(id);
				GUILayout.PopTo(id);
				frames.RemoveRange(f0, frames.Count - f0);
				win = w0;
				winRect = r0;
				winO = o0;
				pressWin = p0;
				enabled = en;
				changed = ch;
				clientRect = res;
			}
			return clientRect;
		}

		public static void DragWindow(Rect position)
		{
			if (win < 0)
				return;
			int id = HashCode.Combine("drag", win) | 1;
			Ctl("drag", position, null, null, true, false, id, 1);
			if (GUIUtility.hotControl == id && E.type == EventType.MouseDrag)
			{
				winRect = new Rect(winRect.x + E.mouse.x - lastMouse.x, winRect.y + E.mouse.y - lastMouse.y, winRect.width, winRect.height);
				E.Use();
			}
		}

		public static void FocusWindow(int windowID) { BringWindowToFront(windowID); }
		public static void BringWindowToFront(int windowID)
		{
			zorder.Remove(windowID);
			zorder.Insert(0, windowID);
		}

		public static void SetNextControlName(string name) { nextName = name; }
		public static void FocusControl(string name)
		{
			int id;
			kbd = names.TryGetValue(name ?? "", out id) ? id : 0;
			kbdSeen = kbd != 0;
		}
	}

	/// <summary>
	/// Only a maximum width is carried here; Unity's layout options also set fixed, minimum and
	/// expanding widths and heights.
	/// </summary>
	public sealed class GUILayoutOption { internal float maxWidth; }

	// Elements stack top down in the area (left to right in a horizontal group), each as tall as its
	// style's CalcHeight; FlexibleSpace takes no room.
	public static class GUILayout
	{
		class Group { public Rect r; public bool horiz; public float x, y, h; public int tag; }
		static readonly List<Group> lay = new List<Group>();
		static Group G { get { return lay[lay.Count - 1]; } }

		internal static void Start(Rect screen) { lay.Clear(); scrolls.Clear(); Push(screen); }
		internal static void Push(Rect r, bool horiz = false, int tag = int.MinValue) { lay.Add(new Group { r = r, horiz = horiz, x = r.x, y = r.y, tag = tag }); }
		static Group Pop() { Group g = G; if (lay.Count > 1) lay.RemoveAt(lay.Count - 1); return g; }
		internal static void PopTo(int windowID)
		{
			int i = lay.FindLastIndex(g => g.tag == windowID);
			if (i > 0)
				lay.RemoveRange(i, lay.Count - i);
		}

		static Rect Next(float w, float h)
		{
			Group g = G;
			if (w < 0)
				w = Math.Max(0, g.r.x + g.r.width - g.x);
			Rect r = new Rect(g.x, g.y, w, h);
			if (g.horiz)
			{
				g.x += w;
				g.h = Math.Max(g.h, h);
			}
			else
			{
				g.y += h;
				g.h = g.y - g.r.y;
			}
			return r;
		}

		static Rect Elem(GUIContent c, GUIStyle st, float maxW)
		{
			float w = G.horiz ? st.CalcWidth(c) : Math.Min(maxW, Math.Max(0, G.r.x + G.r.width - G.x));
			return Next(w, st.CalcHeight(c, w));
		}

		static float MaxW(GUILayoutOption[] options)
		{
			float m = float.MaxValue;
			foreach (GUILayoutOption o in options ?? new GUILayoutOption[0])
				if (o != null && o.maxWidth > 0)
					m = Math.Min(m, o.maxWidth);
			return m;
		}

		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption { maxWidth = maxWidth }; }

		public static void BeginArea(Rect screenRect) { BeginArea(screenRect, "", null); }
		public static void BeginArea(Rect screenRect, string text, GUIStyle style)
		{
			if (style != null)
				GUI.Box(screenRect, text, style);
			GUI.BeginGroup(screenRect);
			Push(new Rect(0, 0, screenRect.width, screenRect.height));
		}
		public static void EndArea() { Pop(); GUI.EndGroup(); }

		public static void BeginHorizontal() { Group g = G; Push(new Rect(g.x, g.y, Math.Max(0, g.r.x + g.r.width - g.x), 0), true); }
		public static void EndHorizontal() { Group g = Pop(); Next(g.x - g.r.x, g.h); }

		public static void FlexibleSpace() { }
		public static void Space(float pixels) { if (G.horiz) Next(pixels, 0); else Next(0, pixels); }

		public static void Label(string text, params GUILayoutOption[] options) { GUIContent c = new GUIContent(text); GUI.Label(Elem(c, GUI.skin.label, MaxW(options)), c, GUI.skin.label); }
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { GUIContent c = new GUIContent(text); GUI.Box(Elem(c, style, MaxW(options)), c, style); }

		// The view takes the rest of the enclosing group; the content's height is last frame's.
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			Group g = G;
			Rect view = Next(-1, Math.Max(0, g.r.y + g.r.height - g.y)), sr = GUI.Scr(view);
			float ext;
			// Unity's layout measures in a Layout pass first, so its scroll view knows the content
			// height in the same frame; here the height comes one frame late, and on the first
			// frame ext is 1e9, so the scroll position is only kept at or above 0.
			if (!GUI.extents.TryGetValue((sr.x, sr.y, sr.width, sr.height), out ext))
				ext = 1e9f;
			scrollPosition = GUI.BeginScrollView(view, scrollPosition, new Rect(0, 0, view.width, ext));
			Push(new Rect(0, 0, view.width, 1e9f));
			scrolls.Add((sr.x, sr.y, sr.width, sr.height));
			return scrollPosition;
		}
		static readonly List<(float, float, float, float)> scrolls = new List<(float, float, float, float)>();
		public static void EndScrollView()
		{
			Group g = Pop();
			if (scrolls.Count > 0)
			{
				GUI.extents[scrolls[scrolls.Count - 1]] = g.y;
				scrolls.RemoveAt(scrolls.Count - 1);
			}
			GUI.EndScrollView();
		}

		public static int SelectionGrid(int selected, GUIContent[] contents, int xCount, GUIStyle style, params GUILayoutOption[] options)
		{
			int n = contents == null ? 0 : contents.Length, cols = Math.Max(1, xCount), rows = (n + cols - 1) / cols;
			float w = Math.Min(MaxW(options), Math.Max(0, G.r.x + G.r.width - G.x));
			if (G.horiz)
			{
				w = 0;
				for (int i = 0; i < n; i++)
					w = Math.Max(w, style.CalcWidth(contents[i]) * cols);
			}
			float ch = n > 0 ? style.CalcHeight(contents[0], w / cols) : 0;
			return GUI.SelectionGrid(Next(w, ch * rows), selected, contents, xCount, style);
		}
	}
}
