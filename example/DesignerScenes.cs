// The host's part for the stand designer (the example builds the designer's scenes in code on the engine
// stand-in): level 0, the loader (loading line, language grid, the camera and its pivot kept across loads),
// and level 1, the stand designer (floor with its side handles and height box, drawStand with its prefabs,
// file I/O, drag plane), set up as the saved Unity scenes and prefabs hold them.
// Scale as the scripts count it: 1 m is 5 units. A section's profile is 15 cm (0.75 units) square; its pivot is
// the bottom middle of its near end, it runs along its local z. The floor lies at y -0.27 (builtupAreaSetup):
// parts set down at y 0 stand on feet that reach down to it.
using System.Collections.Generic;
using UnityEngine;

public static class DesignerScenes
{
	const float P = 0.75f, G = 0.005f;   // the profile; the gap that keeps neighbouring parts from overlapping
	// The turn of a point for a part that stands on a face: its z leaves the face, its y runs along the section.
	static readonly Vector3 Up = new Vector3(270, 180, 0);
	static Material ghost, del, outside, select, move;

	public static void Register()
	{
		Engine.RegisterLevel(0, Loader);
		Engine.RegisterLevel(1, Designer);
	}

	// Level 0: SceneLoader loads level 1; the language grid, the camera and its pivot (introAnim) stay.
	static void Loader()
	{
		GUISkin skin = Build.Skin();
		Build.Add<SceneLoader>(Build.Obj("SceneLoader")).skin1 = skin;
		// dragCam pans the camera and "Manager" together: the pivot the camera orbits is Manager's child.
		GameObject manager = Build.Obj("Manager");
		Build.Add<DontDestroy>(manager);
		languageSelector lang = Build.Add<languageSelector>(manager);
		lang.skin1 = skin;
		lang.companyLogo = Build.Blank("companyLogo", 160, 137);
		lang.langTexture = Build.Blank("langTexture", 140, 18);
		GameObject pivot = Build.Obj("pivot", manager.transform, new Vector3(0, 2, 0));
		Build.Add<introAnim>(pivot).skin1 = skin;
		GameObject cam = Build.Cam("Main Camera", new Vector3(0, 22, 24), pivot.transform.position).gameObject;
		Cameraorbit orbit = Build.Add<Cameraorbit>(cam);
		orbit.target = pivot.transform;
		orbit.dragControl = true;
		orbit.distanceMin = 5;
		orbit.distanceMax = 50;
		Build.Add<dragCam>(cam);
		Build.Add<drawWireframes>(cam).lineMaterial = Build.Mat("lines");
		Build.Add<DontDestroy>(cam);
	}

	// Level 1: the stand designer.
	static void Designer()
	{
		GUISkin skin = Build.Skin();
		ghost = Build.Mat("ghost");
		del = Build.Mat("delete");
		outside = Build.Mat("outside");
		select = Build.Mat("selection");
		move = Build.Mat("translate");

		// The floor is a 10 by 10 plane turned to lie flat (builtupAreaSetup scales it to half the metres, so
		// 5 units a metre), with its base and grid materials; the height box stands from the floor up to 5 hmax.
		GameObject plane = Box("mainPlane", null, Vector3.zero, new Vector3(90, 0, 0), new Vector3(-5, -5, 0), new Vector3(5, 5, 0), true, true, "floor", "grid");
		GameObject height = Box("heightcube", null, Vector3.zero, new Vector3(90, 0, 0), new Vector3(-5, -5, -7.2f), new Vector3(5, 5, 2.8f), false, true, "heightcube");
		builtupAreaSetup area = Build.Add<builtupAreaSetup>(plane);
		area.currentBounds = new Bounds(Vector3.zero, new Vector3(5, 5, 5));
		area.minimalBounds = area.protectedBounds = new Bounds(Vector3.zero, new Vector3(5, 0, 5));
		area.heightcube = height;
		area.skin1 = skin;
		// The side handles in follow's order (min x, min z, max x, max z; opposite sides two apart), low
		// half-transparent walls along the 5 m area, turned like the plane: their local y runs along z.
		area.sides = new List<GameObject>();
		string[] sides = { "sideLeft", "sideFront", "sideRight", "sideBack" };
		for (int i = 0; i < 4; i++)
		{
			bool x = i % 2 == 0;
			int o = i < 2 ? 1 : -1;
			GameObject s = Build.Cube(sides[i], null, x ? new Vector3(-12.5f * o, -0.02f, 0) : new Vector3(0, -0.02f, -12.5f * o),
				x ? new Vector3(0.3f, 25, 0.5f) : new Vector3(25, 0.3f, 0.5f), "side");
			s.transform.localEulerAngles = new Vector3(90, 0, 0);
			s.renderer.sharedMaterial.color = new Color(1, 1, 1, 0.5f);
			resizer r = Build.Add<resizer>(s);
			r.axis = x ? "x" : "z";
			r.orientation = o;
			area.sides.Add(s);
		}

		drawStand ds = Build.Add<drawStand>(plane);
		ds.skin1 = skin;
		ds.skin2 = Build.Skin();
		ds.heightcube = height;
		// Parts may be set anywhere on a 20 m floor; areaBounds tells which lie outside the area.
		ds.drawingLimits = new Bounds(Vector3.zero, new Vector3(100, 0, 100));
		ds.lastSelection = new int[] { -1, 0, 1, 0, 0, 1 };   // no tool yet, the menu's first choices
		// placeholder art of the menus and messages
		foreach (string t in "cross delKey dragArea equipSelection extrasSelection feetSelection hand mainSelection print separator warning tools".Split(' '))
			typeof(drawStand).GetField(t + "Texture").SetValue(ds, Build.Blank(t));
		ds.setupsTexture = Build.Blank("setups", 560, 700);
		ds.feet = new[] { Foot("feet1", 3, P, "Опора 60х15 см"), Foot("feet2", 4, 1, "Опора 80х20 см") };
		ds.lengths = new[] { Section("length2", P, "Куб соединительный"), Section("length3", 1.5f, "Секция 30 см"), Section("length4", 3, "Секция 60 см"),
			Section("length5", 4.5f, "Секция 90 см"), Section("length6", 6, "Секция 120 см"), Section("length1", 0.55f, "Секция 11 см") };
		ds.arcs = new[] { Arc("arc1", 30, "Угловая 30 градусов уст. м."), Arc("arc2", 45, "Угловая 45 градусов уст. м.") };
		ds.extras = new[] { Rec("rec1", 4.5f, "Reception 90 см"), Rec("rec2", 6.8f, "Reception 136 см") };
		ds.banner = Banner();
		ds.connector = Connector();
		ds.lamp = Lamp();
		ds.lHolders = new[] { Holder("holder1", 1), Holder("holder2", 1.5f), Holder("holder3", 2) };
		GameObject platform = Build.Cube("platform", null, null, null, "platform");
		Build.Add<translator>(platform);
		ds.movePlatform = Build.Prefab(platform);
		Build.Add<CloseWinScript>(plane).dS = ds;

		// Where the intro brings the camera; the file window and XML; the colour setup the intro holds back.
		Build.Obj("viewPoint", null, new Vector3(0, 22, 24));
		GameObject io = Build.Obj("FileIO");
		Build.Add<XmlReadWrite>(io).skin1 = skin;
		ImageFileFinder files = Build.Add<ImageFileFinder>(io);
		files.guiSkin = skin;
		files.filterFiles = true;
		files.filterFileExtensions = new[] { ".jpg", ".png" };
		files.folderIcon = Build.Blank("folderIcon");
		files.fileIcon = Build.Blank("fileIcon");
		files.driveIcon = Build.Blank("driveIcon");
		files.windowTab = Build.Blank("windowTab");
		ds.FileIO = io;
		colorSetup colors = Build.Add<colorSetup>(Build.Obj("ColorSetup"));
		colors.skin1 = skin;
		colors.colorPicker = Build.Blank("colorPicker", 230, 86);
		// The ground around the area, just under the floor: dragCam pans on it, a click on it clears the selection.
		Build.Add<ClearSelectionListOnClick>(Box("DragPlane", null, new Vector3(0, -0.3f, 0), Vector3.zero, new Vector3(-200, 0, -200), new Vector3(200, 0, 200), true, true, "ground"));
	}

	// A box from min to max in its own space (flat when they share a coordinate); without hit it has no
	// collider, without on its renderer and collider start switched off.
	static GameObject Box(string name, Transform parent, Vector3 pos, Vector3 rot, Vector3 min, Vector3 max, bool hit = true, bool on = true, params string[] mats)
	{
		GameObject go = Build.Cube(name, parent, pos, null, mats);
		go.transform.localEulerAngles = rot;
		Mesh m = go.GetComponent<MeshFilter>().sharedMesh;
		Vector3[] v = m.vertices;
		for (int i = 0; i < v.Length; i++)
			v[i] = (min + max) * 0.5f + Vector3.Scale(v[i], max - min);
		m.vertices = v;
		if (!hit)
			Object.DestroyImmediate(go.collider);
		go.renderer.enabled = on;
		if (hit)
			go.collider.enabled = on;
		return go;
	}

	// A part: the root with itemManager and the "model" child at `at` with manipulate, its box (min to max) a
	// trigger. With rim >= 0 the root has a flat box of its own at its pivot's level, as long as the model and
	// wider by rim on both sides, off at first: the rotator that manipulate.approve shows on parts the user sets
	// and that itemManager turns the part with (on the connector, connectorManager's box).
	static GameObject Item(string name, int elem, float length, string title, Vector3 at, Vector3 min, Vector3 max, float rim = -1)
	{
		GameObject root = rim < 0 ? Build.Obj(name) : Box(name, null, Vector3.zero, Vector3.zero,
			new Vector3(at.x + min.x - rim, 0, at.z + min.z), new Vector3(at.x + max.x + rim, 0.01f, at.z + max.z), true, false, "rotator");
		GameObject model = Box("model", root.transform, at, Vector3.zero, min, max, true, true, name);
		model.collider.isTrigger = true;
		manipulate m = model.AddComponent<manipulate>();
		m.elem_ind = elem;
		m.length = length;
		m.normalmaterial = model.renderer.sharedMaterial;
		m.ghostmaterial = ghost;
		m.deletematerial = del;
		m.outsidematerial = outside;
		m.selectionMaterial = select;
		m.translateMaterial = move;
		itemManager im = root.AddComponent<itemManager>();
		im.elem_ind = elem;
		im.length = length;
		im.itemName = title;
		im.mainMesh = model;
		im.translationMaterial = move;
		return root;
	}

	// A connection point: its pose is the pose a part set there gets; its box (off until a tool shows it) lies
	// where that part's first cube will be, so the part set there covers it; y0 is the box's middle height.
	static void Point(Transform part, string name, Vector3 pos, Vector3 rot, float y0 = P / 2)
	{
		connectNew c = Box(name, part, pos, rot, new Vector3(-0.2f, y0 - 0.2f, 0.1f), new Vector3(0.2f, y0 + 0.2f, 0.5f), true, false, "point").AddComponent<connectNew>();
		c.ncolor = Color.grey;
		c.hcolor = Color.yellow;
		c.gcolor = Color.green;
	}

	// Sections (elem_ind 101: feet go under them): the end points (on along z, back the other way), one
	// standing part on the first and the last cube, and from 30 cm on the two banner edges along the sides:
	// bs1 turned 90 about z on the -x side, bs2 turned 270 on the +x side (the banner hangs below, outwards).
	// The 90 cm section carries the rack that lamps are put on.
	static GameObject Section(string name, float l, string title)
	{
		Transform s = Item(name, 101, l, title, new Vector3(0, P / 2, 0), new Vector3(G - P / 2, G - P / 2, G), new Vector3(P / 2 - G, P / 2 - G, l - G), 0.15f).transform;
		Point(s, "c1", new Vector3(0, 0, l), Vector3.zero);
		Point(s, "c2", Vector3.zero, new Vector3(0, 180, 0));
		if (l >= P)
			Point(s, "c3", new Vector3(0, P, 0), Up);
		if (l > P)
		{
			Point(s, "c4", new Vector3(0, P, l - P), Up);
			for (int i = 0; i < 2; i++)
			{
				GameObject e = Build.Cube(i == 0 ? "bs1" : "bs2", s, new Vector3((i * 2 - 1) * (P / 2 + 0.03f), P / 2, l / 2), new Vector3(P, 0.05f, l), "edge");
				e.transform.localEulerAngles = new Vector3(0, 0, i == 0 ? 90 : 270);
				e.renderer.enabled = e.collider.enabled = false;
				e.AddComponent<bannerEdge>();
			}
		}
		if (name == "length5")
			Box("rack", s, Vector3.zero, Vector3.zero, new Vector3(-P / 2, P, 0.15f), new Vector3(P / 2, P + 0.05f, l - 0.15f), true, false, "rack").AddComponent<lampRack>();
		return Build.Prefab(s.gameObject);
	}

	// Feet (elem_ind 100) go under a section's end turned 90 about x: their z points down, from just under the
	// section to the floor; the "Foot" plate at the bottom is what drawStand.moveStand gathers. Their length (what
	// connectNew keeps free below a section) is less than the 0.27 drop to the floor less its 0.074 allowance.
	static GameObject Foot(string name, float w, float d, string title)
	{
		Vector3 min = new Vector3(-w / 2, (P - d) / 2, G), max = new Vector3(w / 2, (P + d) / 2, 0.265f);
		GameObject f = Item(name, 100, 0.19f, title, Vector3.zero, min, max);
		Box("Foot", f.transform, Vector3.zero, Vector3.zero, new Vector3(min.x, min.y, 0.22f), max, false, true, "Foot");
		return Build.Prefab(f);
	}

	// Corner pieces (elem_ind 102): a section's profile whose far point turns the way on by the angle.
	static GameObject Arc(string name, float angle, string title)
	{
		Transform a = Item(name, 102, P, title, new Vector3(0, P / 2, 0), new Vector3(G - P / 2, G - P / 2, G), new Vector3(P / 2 - G, P / 2 - G, 0.45f), 0.15f).transform;
		Point(a, "c1", new Vector3(0, 0, P), new Vector3(0, angle, 0));
		Point(a, "c2", Vector3.zero, new Vector3(0, 180, 0));
		return Build.Prefab(a.gameObject);
	}

	// Reception counters (elem_ind 103, turned in 15 degree steps): 50 cm deep, about 1 m high, on the floor.
	static GameObject Rec(string name, float w, string title)
	{
		return Build.Prefab(Item(name, 103, w, title, Vector3.zero, new Vector3(-w / 2, -0.265f, -1.25f), new Vector3(w / 2, 5, 1.25f), 0.15f));
	}

	// The banner: its pivot at the top middle, its local x hanging down (bannerEdge scales it to the gap), the
	// front (bannerScript) on the outer face and the back (bannerBacksideScript) on the inner one.
	static GameObject Banner()
	{
		GameObject b = Build.Obj("Banner");
		GameObject front = Box("front", b.transform, Vector3.zero, Vector3.zero, new Vector3(-1, 0, -0.5f), new Vector3(0, 0.2f, 0.5f), true, true, "bannerFront");
		GameObject back = Box("back", b.transform, Vector3.zero, Vector3.zero, new Vector3(-1, -0.2f, -0.5f), new Vector3(0, 0, 0.5f), true, true, "bannerBack");
		bannerScript s = front.AddComponent<bannerScript>();
		s.backSide = back;
		s.ghostmaterial = ghost;
		s.deletematerial = del;
		back.AddComponent<bannerBacksideScript>();
		return Build.Prefab(b);
	}

	// The lamp (elem_ind 11, a lamp frame): a light box 30 by 60 cm, 3 cm thick about its middle, standing up
	// along its z from the rack (lampRack turns it 270 about x). Its model is the frame that takes holders; the
	// body is what shows; the point on top takes a connector.
	static GameObject Lamp()
	{
		Vector3 min = new Vector3(-0.75f, -0.075f, G), max = new Vector3(0.75f, 0.075f, 3);
		GameObject l = Item("lamp", 11, 3, "lamp", Vector3.zero, min, max);
		Box("body", l.transform, Vector3.zero, Vector3.zero, min, max, false, true, "lampBody");
		Point(l.transform, "c1", new Vector3(0, 0, 3), Vector3.zero, 0);
		return Build.Prefab(l);
	}

	// The connector: a clamp (connectorManager's content) and, through its middle, connectorManager's flat box
	// (shown while the clamp is about to be deleted).
	static GameObject Connector()
	{
		Vector3 min = new Vector3(-0.25f, -0.25f, G), max = new Vector3(0.25f, 0.25f, 0.55f);
		GameObject c = Item("connector", 10, 0.55f, "connector", Vector3.zero, min, max, 0.1f);
		connectorManager cm = c.AddComponent<connectorManager>();
		cm.contentObject = Box("clamp", c.transform, Vector3.zero, Vector3.zero, min, max, false, true, "clamp");
		cm.elem_ind = 10;
		cm.ghostmaterial = ghost;
		cm.normalmaterial = cm.contentObject.renderer.sharedMaterial;
		return Build.Prefab(c);
	}

	// A holder (a shelf on a lamp frame): it leaves the frame's face along its z.
	static GameObject Holder(string name, float w)
	{
		Vector3 min = new Vector3(-w / 2, -0.04f, G), max = new Vector3(w / 2, 0.04f, 0.6f);
		GameObject h = Item(name, 40, 0.6f, "holder", Vector3.zero, min, max);
		Box("body", h.transform, Vector3.zero, Vector3.zero, min, max, false, true, "holderBody");
		return Build.Prefab(h);
	}
}
