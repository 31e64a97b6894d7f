// Stand-in for Unity's GL (headless engine stand-in): nothing is drawn; the lines given
// between Begin(GL.LINES) and End are recorded, in world space, as the lines of this frame for the host.
using System.Collections.Generic;

namespace UnityEngine {

public static class GL {
	public const int LINES = 1;
	public static List<(Vector3 a, Vector3 b)> Lines = new List<(Vector3 a, Vector3 b)>();
	static int mode;
	static Vector3? start;

	public static void Begin(int mode) { GL.mode = mode; start = null; }
	public static void End() { mode = 0; start = null; }

	// each two vertices of a LINES batch make one line
	public static void Vertex(Vector3 v) {
		if (mode != LINES) return;
		if (start == null) start = v;
		else { Lines.Add((start.Value, v)); start = null; }
	}

	internal static void BeginFrame() { Lines.Clear(); }
	internal static void Reset() { Lines.Clear(); mode = 0; start = null; }
}
}
