// Stand-in for Unity's Physics, Collider, BoxCollider and Rigidbody (headless engine stand-in):
// a collider is a world axis-aligned box; rays, the mouse events of the frame and trigger overlaps work on those boxes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

public class Collider : Component {
	public bool enabled { get; set; } = true;
	public bool isTrigger { get; set; }

	// the box in the object's local space: its mesh's bounds, or the unit cube
	internal virtual Bounds LocalBox() => Mesh.LocalBox(this);

	public Bounds bounds => Mesh.WorldBox(transform, LocalBox());
}

// Without center or size set, the box fits the mesh (or the unit cube), as Unity fits a new BoxCollider.
public class BoxCollider : Collider {
	bool set;
	Vector3 c, s;
	void Fix() {
		if (set) return;
		Bounds b = base.LocalBox();
		c = b.center; s = b.size; set = true;
	}
	public Vector3 center { get { return set ? c : base.LocalBox().center; } set { Fix(); c = value; } }
	public Vector3 size { get { return set ? s : base.LocalBox().size; } set { Fix(); s = value; } }
	internal override Bounds LocalBox() { return set ? new Bounds(c, s) : base.LocalBox(); }
}

public class Rigidbody : Component {
	public bool freezeRotation { get; set; }
}

public static class Physics {
	static GameObject under, pressed;
	static HashSet<(int, int)> touching = new HashSet<(int, int)>();

	static IEnumerable<Collider> Colliders() {
		foreach (Object o in Object.FindObjectsOfType(typeof(Collider))) {
			Collider c = o as Collider;
			if (c != null && c.enabled) yield return c;
		}
	}

	static float[] A(Vector3 v) { return new[] { v.x, v.y, v.z }; }

	// distance along the unit direction d to where the ray enters b; false if it misses or starts inside b
	static bool Enter(Bounds b, Vector3 o, Vector3 d, out float t, out Vector3 normal) {
		float[] lo = A(b.min), hi = A(b.max), oa = A(o), da = A(d), n = new float[3];
		float tin = float.NegativeInfinity, tout = float.PositiveInfinity;
		bool inside = true;
		int axis = -1;
		t = 0f; normal = Vector3.zero;
		for (int i = 0; i < 3; i++) {
			bool outside = oa[i] < lo[i] || oa[i] > hi[i];
			if (outside) inside = false;
			if (System.Math.Abs(da[i]) < 1e-12f) {
				if (outside) return false;
				continue;
			}
			float t1 = (lo[i] - oa[i]) / da[i], t2 = (hi[i] - oa[i]) / da[i];
			if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
			if (t1 > tin) { tin = t1; axis = i; }
			if (t2 < tout) tout = t2;
		}
		if (inside || axis < 0 || tin > tout || tin < 0f) return false;
		n[axis] = da[axis] > 0f ? -1f : 1f;
		t = tin; normal = new Vector3(n[0], n[1], n[2]);
		return true;
	}

	static List<RaycastHit> Hits(Vector3 origin, Vector3 direction, float maxDistance) {
		Vector3 d = direction.normalized;
		var hits = new List<RaycastHit>();
		foreach (Collider c in Colliders()) {
			float t; Vector3 n;
			if (Enter(c.bounds, origin, d, out t, out n) && t <= maxDistance)
				hits.Add(new RaycastHit { point = origin + d * t, distance = t, normal = n, transform = c.transform, collider = c });
		}
		return hits.OrderBy(h => h.distance).ToList();
	}

	static bool First(List<RaycastHit> hits, out RaycastHit hitInfo) {
		hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
		return hits.Count > 0;
	}

	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity) {
		return First(Hits(origin, direction, distance), out hitInfo);
	}
	public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity) {
		return First(Hits(ray.origin, ray.direction, distance), out hitInfo);
	}
	public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity) {
		return Hits(ray.origin, ray.direction, distance).ToArray();
	}

	static void Send(GameObject go, string message, object arg = null) {
		if (go != null) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}

	// The frame's mouse events: the left button first (down, drag, up), then enter/over/exit.
	internal static void MouseEvents() {
		Camera cam = Camera.main;
		GameObject now = null;
		if (cam != null) {
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			List<RaycastHit> hits = Hits(ray.origin, ray.direction, cam.farClipPlane);
			if (hits.Count > 0) now = hits[0].collider.gameObject;
		}
		if (Input.GetMouseButtonDown(0)) {
			pressed = now;
			Send(pressed, "OnMouseDown");
		} else if (Input.GetMouseButton(0)) Send(pressed, "OnMouseDrag");
		if (!Input.GetMouseButton(0) && !object.ReferenceEquals(pressed, null)) {
			Send(pressed, "OnMouseUp");
			pressed = null;
		}
		if (object.ReferenceEquals(now, under)) Send(now, "OnMouseOver");
		else {
			Send(under, "OnMouseExit");
			Send(now, "OnMouseEnter");
			Send(now, "OnMouseOver");
		}
		under = now;
	}

	// OnTriggerEnter(other) to both objects when two enabled colliders, one a trigger, begin to overlap with some volume.
	internal static void CheckTriggers() {
		List<Collider> cs = Colliders().ToList();
		List<Bounds> bs = cs.Select(c => c.bounds).ToList();
		var now = new HashSet<(int, int)>();
		for (int i = 0; i < cs.Count; i++)
			for (int j = i + 1; j < cs.Count; j++) {
				Collider a = cs[i], b = cs[j];
				if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !Overlap(bs[i], bs[j])) continue;
				int ia = a.GetInstanceID(), ib = b.GetInstanceID();
				var key = ia < ib ? (ia, ib) : (ib, ia);
				now.Add(key);
				if (touching.Contains(key)) continue;
				Send(a.gameObject, "OnTriggerEnter", b);
				Send(b.gameObject, "OnTriggerEnter", a);
			}
		touching = now;
	}

	static bool Overlap(Bounds a, Bounds b) {
		return System.Math.Min(a.max.x, b.max.x) > System.Math.Max(a.min.x, b.min.x)
			&& System.Math.Min(a.max.y, b.max.y) > System.Math.Max(a.min.y, b.min.y)
			&& System.Math.Min(a.max.z, b.max.z) > System.Math.Max(a.min.z, b.min.z);
	}

	internal static void Reset() {
		under = pressed = null;
		touching.Clear();
	}
}
}
