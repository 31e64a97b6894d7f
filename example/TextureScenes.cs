// The textures program's scenes, built in code by the host on the engine stand-in: level 0 holds the
// persistent "Manager" (TextureManager) and a "rotator"; level 2 is the room whose tagged objects
// TextureManager makes selectable, with retexturizer, rescaleTest, ColormenuBrowser and colorSetup.
using UnityEngine;

public static class TextureScenes
{
	/// <summary>
	/// Level 0 and level 2 each get their own builder; the textures program starts at level 0, so
	/// the room is built only when level 2 is loaded.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterLevel(0, Loader);
		Engine.RegisterLevel(2, Room);
	}

	static void Loader()
	{
		// The same pose as the room's camera: 10 units back and 3 up, aimed at a point 1.5 above
		// the origin.
		Build.Cam("Main Camera", new Vector3(0, 3, -10), new Vector3(0, 1.5f, 0));
		GameObject man = Build.Obj("Manager");
		TextureManager tm = Build.Add<TextureManager>(man);
		// Only Manager is given DontDestroy here; the camera and rotator of this level are built
		// again by Room at the same poses.
		Build.Add<DontDestroy>(man);
		tm.skin1 = Build.Skin();
		tm.loadingTexture = Build.Blank("loading");
		tm.highlightShader = Shader.Find("Self-Illumin/Diffuse");
		tm.highlightColor = new Color(1, 1, 0.6f, 1);
		// Blanks names each texture by prefix and index, so these palettes hold floor0 to floor3
		// and wall0 to wall3.
		tm.floorpalette = Build.Blanks("floor", 4);
		tm.wallpalette = Build.Blanks("wall", 4);
		tm.prefIcons = new Texture[] { Build.Blank("load edits"), Build.Blank("save edits") };
		// An empty array rather than null.
		tm.icons = new Texture[0];
		Rotator(new Vector3(4.5f, 0.5f, -3));
	}

	static void Rotator(Vector3 pos)
	{
		Build.Add<ObjectRotator>(Build.Cube("rotator", null, pos, new Vector3(0.5f, 0.5f, 0.5f)));
	}

	// A selectable object: tagged for TextureManager, its mesh rescaled to pictures by Bendmod2.
	static GameObject Selectable(GameObject go, string tag)
	{
		go.tag = tag;
		Build.Add<Bendmod2>(go);
		return go;
	}

	static void Room()
	{
		GUISkin skin = Build.Skin();
		Camera cam = Build.Cam("Main Camera", new Vector3(0, 3, -10), new Vector3(0, 1.5f, 0));
		// The floor is 0.1 thick and centred at y -0.05, so its top lies at y 0 and the unit cubes
		// centred at y 0.5 stand on it.
		Selectable(Build.Cube("floor", null, new Vector3(0, -0.05f, 0), new Vector3(12, 0.1f, 12), "floor_tiles"), "floorCovering");
		Selectable(Build.Cube("wall", null, new Vector3(0, 2.5f, 6), new Vector3(12, 5, 0.2f), "retex_wall"), "wrapped");
		Selectable(Build.Cube("box", null, new Vector3(-3, 0.5f, 0), Vector3.one, "boxwrap"), "wrapped");
		// The wall's front face is at z 5.9 (6 less half of 0.2); the poster quad sits 0.05 in
		// front of it, facing -z towards the camera.
		Selectable(Build.Quad("poster", null, new Vector3(-3, 2.5f, 5.85f), new Vector3(2, 1.5f, 1), "poster"), "graphic");
		// Two names give the shelf two material slots: shelf_board in slot 0 and shelf_side in
		// slot 1.
		Selectable(Build.Cube("shelf", null, new Vector3(1.5f, 0.5f, -3), Vector3.one, "shelf_board", "shelf_side"), "wrapped");

		// right-click to put the page's picture on material slot 1
		GameObject banner = Build.Cube("banner", null, new Vector3(3, 2.5f, 5.8f), new Vector3(2, 1, 0.1f), "frame", "retex_banner");
		Build.Add<Bendmod2>(banner);
		retexturizer rt = Build.Add<retexturizer>(banner);
		rt.loadingTexture = Build.Blank("loading");
		rt.skin1 = skin;

		GameObject plane = Build.Quad("plane111", null, new Vector3(3, 1, 0), new Vector3(2, 2, 1), "picture");
		Build.Add<Bendmod2>(plane);
		rescaleTest rs = Build.Add<rescaleTest>(plane);
		// rescaleTest is pointed at its own quad; its texture is 400 by 100, four times wider than
		// high.
		rs.go = plane;
		rs.tex = Build.Blank("wide", 400, 100);

		Rotator(new Vector3(4.5f, 0.5f, -3));

		ColormenuBrowser cb = Build.Add<ColormenuBrowser>(Build.Cube("swatches", null, new Vector3(-4.5f, 0.5f, -3), Vector3.one, "swatch"));
		cb.skin1 = skin;
		cb.oracal = Build.Blanks("oracal", 5);
		// The browser gets the room camera built above, and swatch textures named oracal0 to
		// oracal4.
		cb.mCamera = cam;

		GameObject cs = Build.Obj("ColorSetup");
		colorSetup setup = Build.Add<colorSetup>(cs);
		setup.colorPicker = Build.Blank("colorPicker");
		setup.skin1 = skin;
		Build.Add<hxConverter>(cs);
		GameObject cube = Build.Cube("Cube", null, new Vector3(-4.5f, 0.5f, 2), Vector3.one);
		// The child's local position falls under the parent's unit scale, so it sits at world
		// (-4.5, 1.5, 2).
		Build.Cube("1", cube.transform, new Vector3(0, 1, 0), new Vector3(0.5f, 0.5f, 0.5f), "cubeColor");
	}
}
