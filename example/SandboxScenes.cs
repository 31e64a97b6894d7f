// The sandbox program's scene (level 4), built in code by the host on the engine stand-in: the project's
// small scripts side by side: buildOnPlane on a plane, dragObject, DragVert, snapShot, testActive with
// Cube1 to Cube3, ToggleW, testCollision on a trigger, info and passParams.
using UnityEngine;

public static class SandboxScenes
{
	public static void Register() { Engine.RegisterLevel(4, Level); }

	static void Level()
	{
		GUISkin skin = Build.Skin();
		// the only camera: buildOnPlane, DragVert and snapShot take the first camera found
		Camera cam = Build.Cam("Main Camera", new Vector3(0, 8, -8), Vector3.zero);
		Build.Add<dragCam>(cam.gameObject);

		// buildOnPlane reads prefabs 0 to 12 (names: three letters for the strip, first letter the part type)
		string[] names = { "Foot", "Leg", "Cross", "Arc", "Con" };
		GameObject[] prefabs = new GameObject[13];
		for (int i = 0; i < prefabs.Length; i++)
			prefabs[i] = Build.Prefab(Build.Cube(i < 5 ? names[i] : "Con" + (30 * (i - 4)), null, null, new Vector3(0.15f, 0.15f, 0.15f)));
		buildOnPlane bp = Build.Add<buildOnPlane>(Build.Cube("plane", null, new Vector3(0, -0.05f, 0), new Vector3(8, 0.1f, 8), "ground"));
		bp.prefabs = prefabs;
		bp.itemsGuiTextures = Build.Blanks("strip", 5);
		bp.skin1 = skin;
		bp.delKeyTexture = Build.Blank("delKey");
		bp.warningTexture = Build.Blank("warning");
		bp.bTex = Build.Blank("bTex");

		Build.Add<dragObject>(Build.Cube("dragMe", null, new Vector3(-3, 0.5f, -2), new Vector3(0.5f, 0.5f, 0.5f)));
		Build.Add<DragVert>(Build.Cube("vert", null, new Vector3(3, 0.5f, -2), new Vector3(0.5f, 1, 0.5f)));
		Build.Add<testCollision>(Build.Cube("trigger", null, new Vector3(-3, 0.5f, 1), Vector3.one)).collider.isTrigger = true;
		Build.Add<ToggleW>(Build.Cube("toggle", null, new Vector3(3, 0.5f, 1), new Vector3(0.5f, 0.5f, 0.5f)));

		GameObject tools = Build.Obj("tools");
		snapShot snap = Build.Add<snapShot>(tools);
		snap.skin1 = skin;
		Build.Add<testActive>(tools);
		Build.Add<info>(tools);
		Build.Add<passParams>(tools).param = 0.15f;
		for (int i = 1; i <= 3; i++)
			Build.Cube("Cube" + i, null, new Vector3(2 * i - 4, 0.25f, 3), new Vector3(0.5f, 0.5f, 0.5f));
	}
}
