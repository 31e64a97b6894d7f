// Stand-in for Unity's Mesh, MeshFilter, Renderer and MeshRenderer (headless engine stand-in):
// geometry and materials are real state; nothing is drawn. As in Unity, `mesh` and
// `material(s)` hand out the component's own copy on first use, the shared ones stay untouched.
using System.Linq;

namespace UnityEngine {
	public class Mesh : Object {
		Vector3[] verts = new Vector3[0];
		int[] tris = new int[0];
		internal MeshFilter owner;   // the filter whose own copy this is

		public Vector3[] vertices { get => (Vector3[])verts.Clone(); set { verts = (Vector3[])(value ?? new Vector3[0]).Clone(); RecalculateBounds(); } }
		public int[] triangles { get => (int[])tris.Clone(); set { tris = (int[])(value ?? new int[0]).Clone(); RecalculateBounds(); } }
		public Bounds bounds { get; set; }

		public void RecalculateBounds() { bounds = Box(verts); }
		public void Clear() { verts = new Vector3[0]; tris = new int[0]; bounds = new Bounds(); }

		internal Mesh Copy() => new Mesh { name = name + " Instance", verts = verts, tris = tris, bounds = bounds };

		// The axis-aligned box around the points.
		internal static Bounds Box(Vector3[] p) {
			if (p.Length == 0) return new Bounds();
			Vector3 lo = p[0], hi = p[0];
			foreach (Vector3 v in p) {
				lo = new Vector3(System.Math.Min(lo.x, v.x), System.Math.Min(lo.y, v.y), System.Math.Min(lo.z, v.z));
				hi = new Vector3(System.Math.Max(hi.x, v.x), System.Math.Max(hi.y, v.y), System.Math.Max(hi.z, v.z));
			}
			return new Bounds((lo + hi) * 0.5f, hi - lo);
		}

		// The object's box in its own space: its MeshFilter's mesh bounds, or the unit cube.
		internal static Bounds LocalBox(Component c) {
			MeshFilter f = c.GetComponent<MeshFilter>();
			return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
		}

		// A local box as the world axis-aligned box around its eight transformed corners.
		internal static Bounds WorldBox(Transform t, Bounds b) {
			Vector3 c = b.center, e = b.size * 0.5f;
			var corners = new Vector3[8];
			for (int i = 0; i < 8; i++)
				corners[i] = t.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
			return Box(corners);
		}
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh { get; set; }
		public Mesh mesh {
			get {
				if (sharedMesh == null) sharedMesh = new Mesh { owner = this };
				else if (sharedMesh.owner != this) sharedMesh = sharedMesh.Copy();
				sharedMesh.owner = this;
				return sharedMesh;
			}
			set { sharedMesh = value; if (value != null) value.owner = this; }
		}
	}

	public class Renderer : Component {
		Material[] mats = new Material[0];   // replaced, never changed in place (copies of the object may share it)

		public bool enabled { get; set; } = true;
		public Material sharedMaterial {
			get => mats.Length > 0 ? mats[0] : null;
			set { var a = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1]; a[0] = value; mats = a; }
		}
		public Material[] sharedMaterials { get => (Material[])mats.Clone(); set => mats = (Material[])(value ?? new Material[0]).Clone(); }
		public Material material {
			get { if (mats.Length == 0) return null; Own(0, 1); return mats[0]; }
			set => sharedMaterial = value;
		}
		public Material[] materials {
			get { Own(0, mats.Length); return (Material[])mats.Clone(); }
			set => sharedMaterials = value;
		}

		// Materials in slots from..to-1 that are not this renderer's own become its own copies.
		void Own(int from, int to) {
			if (Enumerable.Range(from, to - from).All(i => mats[i] == null || mats[i].owner == this)) return;
			var a = (Material[])mats.Clone();
			for (int i = from; i < to; i++)
				if (a[i] != null && a[i].owner != this) a[i] = new Material(a[i]) { name = a[i].name + " (Instance)", owner = this };
			mats = a;
		}

		// The world axis-aligned box around the mesh of the object's MeshFilter, or its transform's unit cube.
		public Bounds bounds => Mesh.WorldBox(transform, Mesh.LocalBox(this));
	}

	public class MeshRenderer : Renderer { }
}
