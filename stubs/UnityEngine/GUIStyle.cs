// Stand-in for Unity's GUIStyle, GUISkin, GUIContent, Event and EventType (headless engine stand-in):
// styles are names with a plain text metric (20 px lines, 8 px characters);
// the frame's event comes from GUIHost.BeginFrame (GUI.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, KeyDown = 4, ScrollWheel = 6, Repaint = 7, Used = 12 }

	public sealed class Event
	{
		public static Event current { get; set; }
		public EventType type { get; set; }
		public KeyCode keyCode { get; set; }
		public bool shift { get; set; }
		public int clickCount { get; set; }
		internal Vector2 mouse;	// GUI space of the screen
		internal float wheel;
		// Local to the group, scroll view or window being drawn, as in Unity.
		public Vector2 mousePosition
		{
			get { Vector2 o = GUI.Origin; return new Vector2(mouse.x - o.x, mouse.y - o.y); }
			set { Vector2 o = GUI.Origin; mouse = new Vector2(value.x + o.x, value.y + o.y); }
		}
		public void Use() { type = EventType.Used; }
	}

	public class GUIContent
	{
		public string text = "", tooltip = "";
		public Texture image;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip; }
		public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }
		public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }
	}

	public class GUIStyle
	{
		internal const float Line = 20f, Char = 8f;
		public string name = "";
		public bool wordWrap;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { name = other.name; wordWrap = other.wordWrap; }
		internal GUIStyle(string name, bool wrap) { this.name = name; wordWrap = wrap; }
		public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }

		// Lines of text (wrapped at `width` by the character width when wordWrap), or the image's
		// height if that is taller.
		public float CalcHeight(GUIContent content, float width)
		{
			int lines = 0;
			foreach (string l in (content.text ?? "").Split('\n'))
				lines += wordWrap && width > 0 ? Math.Max(1, (int)Math.Ceiling(l.Length * Char / width)) : 1;
			float h = lines * Line;
			return content.image != null ? Math.Max(h, content.image.height) : h;
		}

		internal float CalcWidth(GUIContent content)
		{
			int n = 0;
			foreach (string l in (content.text ?? "").Split('\n'))
				n = Math.Max(n, l.Length);
			return n * Char + (content.image != null ? content.image.width : 0);
		}
	}

	// A ScriptableObject in Unity; here a plain Object that the host creates with `new`.
	public sealed class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle("box", false), button = new GUIStyle("button", false),
			label = new GUIStyle("label", true), textField = new GUIStyle("textfield", false),
			toggle = new GUIStyle("toggle", false), window = new GUIStyle("window", false);
		readonly Dictionary<string, GUIStyle> made = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

		// A name the skin does not list gets a plain style of that name, kept for later calls.
		public GUIStyle GetStyle(string styleName)
		{
			foreach (GUIStyle s in new[] { box, button, label, textField, toggle, window })
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
					return s;
			GUIStyle st;
			if (!made.TryGetValue(styleName ?? "", out st))
				made[styleName ?? ""] = st = new GUIStyle(styleName ?? "", false);
			return st;
		}
	}
}
