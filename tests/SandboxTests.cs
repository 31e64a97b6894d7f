/*
 * Drives the sandbox scene with scripted input through Play's Boot, Run and Find, then checks
 * three things: the root objects in the engine, the GUI records in GUIHost.Drawn, and the main
 * camera's mapping between world and screen. Each test boots afresh and runs two frames before its
 * first press, so the scene has started before any input arrives.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Level 4 of the sandbox program: buildOnPlane, dragObject, DragVert, snapShot, testActive, ToggleW,
// testCollision, info.
public class SandboxTests : Play
{
	/// <summary>
	/// Placed parts appear as root objects with the "(Clone)" suffix, so the number of feet is the
	/// number of foot placements.
	/// </summary>
	static GameObject[] Feet() => Engine.Roots().Where(g => g.name == "Foot(Clone)").ToArray();
	/// <summary>
	/// Matches the whole text exactly and yields null when nothing matches, so reading .style on a
	/// missing button throws in the test.
	/// </summary>
	static GUIRecord Drawn(string text) => GUIHost.Drawn.FirstOrDefault(d => d.text == text);
	/// <summary>
	/// Turns a world point into a "move" command at its screen position; the invariant culture
	/// always writes a dot as the decimal separator, whatever the machine's locale.
	/// </summary>
	static string At(Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		return "move " + p.x.ToString(CultureInfo.InvariantCulture) + " " + p.y.ToString(CultureInfo.InvariantCulture);
	}

	[Fact]
	public void BuildOnPlane_StripCountsAndRightClickPlacement()
	{
		Boot("sandbox");
		// Del switches its button to the btn3 style, and a second press switches it back, so the
		// press toggles rather than sets.
		Run("frames 2", "press Del", "frames 1");
		Assert.Equal("btn3", Drawn("Del  ").style);
		Run("press Del", "frames 1");
		Assert.Equal("button", Drawn("Del  ").style);
		Run("press Foo", "move 512 300", "down 1", "up 1");
		// The first right-click with Foo picked puts exactly one foot at this point.
		Assert.Equal("(0.000, 0.000, -1.800)", Assert.Single(Feet()).transform.position.ToString("F3"));
		Run("key Escape", "move 600 300", "down 1", "up 1");
		Assert.Single(Feet());
		Run("press Foo", "move 556 300", "down 1", "up 1");   // Escape cleared the pick: one press picks it again
		Assert.Equal(2, Feet().Length);
		Run("press Leg", "move 600 300", "down 1", "up 1");
		// The record drawn 30 pixels from the right edge holds one count per part; after two feet
		// and one leg its first three lines read 2, 1 and 0.
		Assert.StartsWith("2\n1\n0\n", GUIHost.Drawn.Single(d => d.rect.x == Screen.width - 30).text);   // the count column
	}

	[Fact]
	public void DragObjectAndDragVert()
	{
		Boot("sandbox");
		GameObject drag = Find("dragMe");
		Run("frames 2", "click 512 300");   // a left click on the plane leaves dragMe where it is
		Assert.Equal("(-3.000, 0.500, -2.000)", drag.transform.position.ToString("F3"));
		// Pointing at dragMe before the press starts the drag on it, and two held frames let it
		// follow the pointer to (600, 200).
		Run("over dragMe", "down 0", "move 600 200", "frames 2", "up 0");
		Vector3 s = Camera.main.WorldToScreenPoint(drag.transform.position);
		// The check is made in screen space with a 0.01 pixel tolerance, so the assertion holds
		// whatever the camera's placement.
		Assert.True(System.Math.Abs(s.x - 600) < 0.01f && System.Math.Abs(s.y - 200) < 0.01f, "dragMe at screen " + s);
		Camera cam = Camera.main;
		// The label's depth is the camera-to-vert distance, so the expected text is the world y
		// under the pointer at that depth, a newline, and the screen x 600.
		float z = Vector3.Distance(cam.transform.position, Find("vert").transform.position);
		Assert.Equal(cam.ScreenToWorldPoint(new Vector3(600, 200, z)).y + "\n600", GUIHost.Drawn.Single(d => d.rect.x == 10 && d.rect.y == 10).text);
	}

	[Fact]
	public void SnapShot_WritesThePictureAndShowsTheMessage()
	{
		Boot("sandbox");
		Run("send tools shot", "frames 1");   // the page's first message
		// Exactly one PNG must exist in the screenshots folder under Dir.
		string png = Assert.Single(Directory.GetFiles(Path.Combine(Dir, "screenshots"), "*.png"));
		byte[] b = File.ReadAllBytes(png);
		// PNG stores width and height as big-endian 32-bit integers at bytes 16 and 20, inside its
		// header chunk after the 8-byte signature.
		int w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
		Assert.Equal((2000, 1500), (w, h));
		Assert.Contains(GUIHost.Drawn, d => d.style == "screenshot" && d.text.Contains(png));
		// The message outlasts three more frames and disappears only once Space is pressed.
		Run("frames 3");
		Assert.Contains(GUIHost.Drawn, d => d.style == "screenshot");
		Run("key Space");
		Assert.DoesNotContain(GUIHost.Drawn, d => d.style == "screenshot");
	}

	[Fact]
	public void SmallScripts_ToggleTriggerAndLabel()
	{
		Boot("sandbox");
		GameObject cube1 = Find("Cube1");
		Run("frames 2", "press toggleactive");
		Assert.False(cube1.active);
		Run("press toggleactive");
		Assert.True(cube1.active);
		Assert.NotNull(Drawn("Click an object to see the dimensions"));
		// A foot placed at (-3, 0, 0.45) must set off a trigger, which logs its contact with the
		// clone's name.
		Run("press Foo", At(new Vector3(-3, 0, 0.45f)), "down 1", "up 1", "frames 1");
		Assert.Contains("triggered with Foot(Clone)", Log);
		Run("over toggle", "down 0", "up 0");
		// Clicking the toggle object hides its own renderer.
		Assert.False(Find("toggle").renderer.enabled);
	}

	// Only prefabs 0 to 2 are placed by a right-click: with the arc (3) chosen it places nothing.
	[Fact]
	public void RightClickPlacesOnlyTheFirstThreeParts()
	{
		Boot("sandbox");
		Run("frames 2", "press Cro", "move 512 300", "down 1", "up 1", "press Arc", "move 600 300", "down 1", "up 1");
		Assert.Equal(new[] { "Cross(Clone)" }, Engine.Roots().Where(g => g.name.EndsWith("(Clone)")).Select(g => g.name));
	}
}
