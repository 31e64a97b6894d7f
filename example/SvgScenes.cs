// The svg program's scene (level 3), built in code by the host on the engine stand-in: "svgLoader"
// (svgLoader, svgImporter, hxConverter; the shapes become its children, one SVG unit 0.02 here, the
// picture's top left corner at (-2, 2)), the main camera and the wire camera with drawWires, both facing +z.
using UnityEngine;

public static class SvgScenes
{
	public static void Register() { Engine.RegisterLevel(3, Level); }

	static void Level()
	{
		Build.Cam("Main Camera", new Vector3(0, 0, -6), Vector3.zero);
		Camera wires = Build.Cam("Wire Camera", new Vector3(0, 0, -6), Vector3.zero, "Untagged");
		Build.Add<drawWires>(wires.gameObject).lineMaterial = Build.Mat("lines");
		GameObject go = Build.Obj("svgLoader", null, new Vector3(-2, 2, 0), new Vector3(0.02f, 0.02f, 0.02f));
		Build.Add<svgImporter>(go);
		Build.Add<hxConverter>(go);
		Build.Add<svgLoader>(go).wireCamera = wires;
	}
}
