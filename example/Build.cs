// Scene-building helpers of the host (the example builds its scenes in code on the engine stand-in):
// objects, components, colliders, box and quad meshes with materials, placeholder textures, plain skins, prefabs.
using UnityEngine;

public static class Build
{
	public static GameObject Obj(string name, Transform parent = null, Vector3? pos = null, Vector3? scale = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = pos ?? Vector3.zero;
		go.transform.localScale = scale ?? Vector3.one;
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	public static BoxCollider Box(GameObject go, bool trigger = false)
	{
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.isTrigger = trigger;
		return c;
	}

	// A unit cube (or a unit quad in the XY plane facing -z, as Unity's) with a box collider and one material per name.
	public static GameObject Cube(string name, Transform parent = null, Vector3? pos = null, Vector3? scale = null, params string[] mats)
	{
		return Shape(name, parent, pos, scale, CubeMesh(), mats);
	}

	public static GameObject Quad(string name, Transform parent = null, Vector3? pos = null, Vector3? scale = null, params string[] mats)
	{
		return Shape(name, parent, pos, scale, QuadMesh(), mats);
	}

	static GameObject Shape(string name, Transform parent, Vector3? pos, Vector3? scale, Mesh mesh, string[] mats)
	{
		GameObject go = Obj(name, parent, pos, scale);
		mesh.name = name;
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		if (mats.Length == 0) mats = new string[] { name };
		Material[] m = new Material[mats.Length];
		for (int i = 0; i < m.Length; i++) m[i] = Mat(mats[i]);
		r.sharedMaterials = m;
		Box(go);
		return go;
	}

	static Mesh CubeMesh()
	{
		Mesh m = new Mesh();
		Vector3[] v = new Vector3[8];
		for (int i = 0; i < 8; i++) v[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
		m.vertices = v;
		m.triangles = new int[] { 0,2,1, 1,2,3, 4,5,6, 5,7,6, 0,1,4, 1,5,4, 2,6,3, 3,6,7, 0,4,2, 2,4,6, 1,3,5, 3,7,5 };
		m.RecalculateBounds();
		return m;
	}

	static Mesh QuadMesh()
	{
		Mesh m = new Mesh();
		m.vertices = new Vector3[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) };
		m.triangles = new int[] { 0, 2, 1, 1, 2, 3 };
		m.RecalculateBounds();
		return m;
	}

	public static Material Mat(string name, Texture tex = null)
	{
		Material m = new Material(Shader.Find("Diffuse"));
		m.name = name;
		m.mainTexture = tex ?? Blank(name);
		return m;
	}

	public static Texture2D Blank(string name, int w = 8, int h = 8)
	{
		Texture2D t = new Texture2D(w, h);
		t.name = name;
		return t;
	}

	public static Texture2D[] Blanks(string prefix, int n)
	{
		Texture2D[] t = new Texture2D[n];
		for (int i = 0; i < n; i++) t[i] = Blank(prefix + i);
		return t;
	}

	public static GUISkin Skin() { return new GUISkin(); }

	// A camera looking at a point; tagged MainCamera unless another tag is given.
	public static Camera Cam(string name, Vector3 pos, Vector3 target, string tag = "MainCamera")
	{
		GameObject go = Obj(name, null, pos);
		go.tag = tag;
		go.transform.LookAt(target);
		return go.AddComponent<Camera>();
	}

	public static GameObject Prefab(GameObject go) { Engine.MarkPrefab(go); return go; }
}
