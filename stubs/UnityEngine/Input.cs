// Stand-in for Unity's Input and KeyCode (headless engine stand-in): the host sets the
// mouse, buttons, keys, typed characters and axes; BeginFrame makes what it set this frame's input.
using System.Collections.Generic;

namespace UnityEngine {

public enum KeyCode {
	None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32,
	UpArrow = 273, DownArrow,
	RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, RightApple, LeftApple,
	Print = 316, Mouse0 = 323, Mouse2 = 325
}

public static class Input {
	static Vector3 pendMouse, mouse;
	static bool[] pendHeld = new bool[3], pendDown = new bool[3], pendUp = new bool[3], held = new bool[3], down = new bool[3], up = new bool[3];
	static HashSet<KeyCode> pendKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
	static List<KeyCode> pendKeysDown = new List<KeyCode>();
	internal static List<KeyCode> keysDownThisFrame = new List<KeyCode>();
	static string pendTyped = "";
	static Dictionary<string, float> pendAxes = new Dictionary<string, float>(), axes = new Dictionary<string, float>();

	// host side: takes effect at the next frame
	public static void SetMousePosition(Vector3 p) { pendMouse = new Vector3(p.x, p.y, 0f); }
	public static void SetMouseButton(int button, bool isDown) {
		if (pendHeld[button] == isDown) return;
		pendHeld[button] = isDown;
		if (isDown) pendDown[button] = true; else pendUp[button] = true;
	}
	public static void SetKey(KeyCode key, bool isDown) {
		if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2) { SetMouseButton(key - KeyCode.Mouse0, isDown); return; }
		if (!isDown) { pendKeys.Remove(key); return; }
		if (!pendKeys.Add(key)) return;
		pendKeysDown.Add(key);
		// Only Backspace adds a character to inputString in this stub; Unity also puts "\n" there
		// for Return or Enter, which this stub leaves to the host's AddTyped.
		if (key == KeyCode.Backspace) pendTyped += "\b";
	}
	public static void AddTyped(string chars) { pendTyped += chars; }
	public static void SetAxis(string name, float value) { pendAxes[name] = value; }

	internal static void BeginFrame() {
		mouse = pendMouse;
		for (int b = 0; b < 3; b++) {
			held[b] = pendHeld[b]; down[b] = pendDown[b]; up[b] = pendUp[b];
			pendDown[b] = pendUp[b] = false;
		}
		keys = new HashSet<KeyCode>(pendKeys);
		keysDownThisFrame = pendKeysDown; pendKeysDown = new List<KeyCode>();
		inputString = pendTyped; pendTyped = "";
		axes = pendAxes; pendAxes = new Dictionary<string, float>();
	}

	internal static void Reset() {
		pendMouse = mouse = Vector3.zero;
		pendHeld = new bool[3]; pendDown = new bool[3]; pendUp = new bool[3]; held = new bool[3]; down = new bool[3]; up = new bool[3];
		pendKeys.Clear(); keys.Clear(); pendKeysDown.Clear(); keysDownThisFrame = new List<KeyCode>();
		pendTyped = inputString = "";
		pendAxes.Clear(); axes.Clear();
	}

	public static Vector3 mousePosition { get { return mouse; } }
	public static string inputString { get; private set; } = "";
	public static bool anyKeyDown { get { return keysDownThisFrame.Count > 0 || down[0] || down[1] || down[2]; } }
	public static bool GetMouseButton(int button) { return held[button]; }
	public static bool GetMouseButtonDown(int button) { return down[button]; }
	public static bool GetMouseButtonUp(int button) { return up[button]; }
	public static bool GetKey(KeyCode key) {
		return key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2 ? held[key - KeyCode.Mouse0] : keys.Contains(key);
	}
	public static bool GetKeyDown(KeyCode key) {
		return key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2 ? down[key - KeyCode.Mouse0] : keysDownThisFrame.Contains(key);
	}
	public static float GetAxis(string axisName) {
		float v;
		// BeginFrame clears the pending axes, so an axis the host did not set for this frame reads
		// 0. Any unknown axis name also gives 0 in this stub, while Unity throws an
		// ArgumentException for an axis that is not set up in its input manager.
		return axes.TryGetValue(axisName, out v) ? v : 0f;
	}
}
}
