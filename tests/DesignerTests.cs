/*
 * Drives the designer scene with text commands given to Run (button presses, clicks, mouse moves,
 * frame steps, broadcasts) after Boot, then checks the scene's objects, the GUI text drawn in the
 * last frame and the files written. The Designer base holds the shared set-ups and helpers that
 * DesignerTests builds on: Ready gets past the intro and the size dialog, Preset adds a ready-made
 * stand, Place puts a part down with the two clicks a tool needs, and Listed reads a count off the
 * parts list. Each test starts from its own Boot and runs its commands in order, so the frame
 * waits between commands decide whether a ghost, a placement or a level load has happened yet.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Shared base for the designer tests (also used by DesignerFileAndViewTests.cs).
public abstract class Designer : Play
{
	// Intro done, size dialog OK'd with the default 5 x 5 x 5.
	protected void Ready()
	{
		Boot("designer");
		// Seventy frames let the intro finish, as Intro_TurnsTheCameraThenHandsOverToTheTools
		// checks, so the size dialog is up and btnok accepts its defaults.
		Run("frames 70", "press btnok");
	}

	// Ready() and preset 2 set down on the floor at x = 3.
	protected void Preset()
	{
		Ready();
		Run("press btnelem", "press btnitem2", "click 451 348.5");
	}

	// Picks a part in the menu and sets it down as a user does: a click where `at` points (an object's name, or
	// "X Y" on screen) makes the ghost, a click once it is approved places it; then the mouse leaves.
	protected void Place(string tool, string at)
	{
		// An object name has no space and is reached with over, while a screen point is reached
		// with move: Place("btnl60", "mainPlane") sends "over mainPlane", and Place("btnl90", "451
		// 348.5") sends "move 451 348.5". The 76 frames fall between the click that makes the
		// ghost and the click that places the part.
		Run("press " + tool, (at.Contains(' ') ? "move " : "over ") + at, "down 0", "up 0", "frames 76", "down 0", "up 0", "move 700 600", "frames 1");
	}

	// The count that the parts list (project menu, list) shows for a row, 0 when the row is not shown.
	protected int Listed(string name)
	{
		// One frame is run first, so GUIHost.Drawn holds what the current state draws.
		Run("frames 1");
		// The menu buttons are pressed only when the list is not already drawn, so several Listed
		// calls in one test reuse the open list.
		if (GUIHost.Find("countlist") == null)
			Run("press btnproject", "press btnpay");
		var d = GUIHost.Drawn;
		// A row's label is the name followed by a colon, or by ' м:', and its count is the next
		// item drawn.
		int i = d.FindIndex(r => r.text == name + ":" || r.text == name + " м:");
		return i < 0 ? 0 : int.Parse(d[i + 1].text);
	}

	// The mouse onto a world point (as `over` puts it onto a collider's centre).
	protected static string At(Vector3 p)
	{
		// The point is projected through the main camera and its depth is dropped; invariant
		// culture keeps a point as the decimal sign in the command.
		Vector3 s = Camera.main.WorldToScreenPoint(p);
		return string.Format(CultureInfo.InvariantCulture, "move {0} {1}", s.x, s.y);
	}

	// Preset 4 set down where `at` points, tool 5 chosen: its raised 90 cm section's rack, which stands out.
	protected GameObject RaisedRack(string at = "move 451 348.5")
	{
		Run("press btnelem", "press btnitem4", at, "down 0", "up 0", "broadcast standContainer menuSelect 5,0,1,0,0,1");
		// Single throws unless exactly one rack in the stand has its renderer enabled, so the test
		// fails unless the raised section's rack is the only one shown.
		return Find("standContainer").GetComponentsInChildren<lampRack>().Single(r => r.renderer.enabled).gameObject;
	}

	protected static drawStand StandScript => Find("mainPlane").GetComponent<drawStand>();

	protected static bool Shown(string text) => GUIHost.Drawn.Any(d => d.text == text);

	protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
	{
		// Passes when the two points are closer than the tolerance in straight-line distance, not
		// axis by axis.
		Assert.True((expected - actual).magnitude < tolerance, "expected " + expected.ToString("F3") + ", got " + actual.ToString("F3"));
	}
}

public class DesignerTests : Designer
{
	/// <summary>
	/// Click coordinates are formatted with a point as the decimal sign, whatever the machine's
	/// culture.
	/// </summary>
	static string F(float f) => f.ToString(CultureInfo.InvariantCulture);

	/// <summary>
	/// Checked straight after Boot with no further frames run: the loading text and level 1 are
	/// already there.
	/// </summary>
	[Fact]
	public void Loading_ShowsProgressThenLoadsTheDesigner()
	{
		Boot("designer");
		Assert.True(Shown("loading 00"));
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotNull(Find("mainPlane"));
	}

	[Fact]
	public void Language_PickedOnTheGridTranslatesTheNote()
	{
		Ready();
		StandScript.postNote = "Insert note\nStand 12";   // the note as the page leaves it
		// The click at 904 758 picks a language on the grid; saving the spec writes
		// spec_partList.txt into Dir, with the note at its end.
		Run("click 904 758", "send FileIO saveSpec " + Dir + "/spec.xml");
		string[] lines = File.ReadAllLines(Path.Combine(Dir, "spec_partList.txt"));
		// Only the note's first line is translated, and 'Stand 12' comes out as typed.
		Assert.Equal(new[] { "Indsæt notat", "Stand 12" }, lines.Skip(lines.Length - 2));
	}

	[Fact]
	public void Intro_TurnsTheCameraThenHandsOverToTheTools()
	{
		Boot("designer");
		// Two frames in, the intro is still running: the tools are off, ColorSetup is inactive,
		// and the camera hangs under the pivot.
		Run("frames 2");
		GameObject plane = Find("mainPlane"), cam = Find("Main Camera");
		Assert.False(plane.GetComponent<drawStand>().enabled);
		Assert.False(plane.GetComponent<builtupAreaSetup>().enabled);
		Assert.False(Find("FileIO").GetComponent<XmlReadWrite>().enabled);
		Assert.Null(Find("ColorSetup"));   // inactive
		Assert.Equal("pivot", cam.transform.parent.name);
		// After 70 more frames the intro has ended: the tools are on, and the camera is
		// unparented, orbiting and left at (0, 22, 24).
		Run("frames 70");
		Assert.True(plane.GetComponent<drawStand>().enabled && plane.GetComponent<builtupAreaSetup>().enabled);
		Assert.True(Find("FileIO").GetComponent<XmlReadWrite>().enabled);
		Assert.NotNull(Find("ColorSetup"));
		Assert.Null(cam.transform.parent);
		Assert.True(cam.GetComponent<Cameraorbit>().enabled);
		Assert.False(Find("pivot").GetComponent<introAnim>().enabled);
		Near(new Vector3(0, 22, 24), cam.transform.position);
	}

	[Fact]
	public void PersistentObjects_SurviveTheLevelLoad()
	{
		Boot("designer");
		// Manager and the camera are looked up before the level loads, so Assert.Same proves that
		// the same objects were kept, while SceneLoader is gone.
		GameObject manager = Find("Manager"), cam = Find("Main Camera");
		Run("frames 2");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Null(Find("SceneLoader"));
		Assert.Same(manager, Find("Manager"));
		Assert.Same(cam, Find("Main Camera"));
	}

	[Fact]
	public void AreaSize_SetsThePlaneGridAndBounds()
	{
		Boot("designer");
		// Each run of three backspaces erases the default 5.0 before the new width 8, depth 6 and
		// height 4 are typed.
		Run("frames 70", "click 401 384", @"type \b\b\b8", "click 534 384", @"type \b\b\b6", "click 671 384", @"type \b\b\b4", "press btnok", "frames 1");
		Assert.Null(GUIHost.Find("workset"));
		Assert.NotNull(GUIHost.Find("btnl60"));
		Assert.True(Shown("8.0м") && Shown("6.0м") && Shown("4.0м"));
		// The plane's scale is half the area: 7.995 / 2 = 3.9975 and 6 / 2 = 3.
		Near(new Vector3(3.9975f, 3, 1), Find("mainPlane").transform.localScale);   // 7.995 m (0.015 steps) by 6 m
		// areaBounds uses five units per metre: 7.995 × 5 = 39.975 and 6 × 5 = 30.
		Near(new Vector3(39.975f, 22, 30), StandScript.areaBounds.size);
		Near(new Vector3(7.995f, 4, 6), Find("mainPlane").GetComponent<builtupAreaSetup>().currentBounds.size);   // height on y, depth on z
		// saved and opened again, the area keeps its depth
		Run("press btnproject", "press btnsave", "frames 1", "press btnproject", "press btnopen", "click 650 473", "press Open", "frames 3");
		Near(new Vector3(39.975f, 22, 30), StandScript.areaBounds.size);
	}

	[Fact]
	public void PlaceOnFloor_GhostThenPlacedAndCounted()
	{
		Ready();
		// The first click on the floor only makes a ghost of the 60 cm section, named length4 and
		// drawn with the ghost material.
		Run("press btnl60", "over mainPlane", "down 0", "up 0");
		GameObject part = Find("standContainer/length4");
		Assert.Equal("ghost", part.transform.Find("model").renderer.sharedMaterial.name);
		// After 76 frames the second click places the part: it registers with manipulate and sits
		// at the origin, the centre of mainPlane that over aimed at.
		Run("frames 76", "down 0", "up 0", "move 700 600", "frames 1");
		Assert.True(part.GetComponentInChildren<manipulate>().registered);
		Near(Vector3.zero, part.transform.position);
		Assert.Equal(1, Listed("Секция 60 см"));
		Place("btnl120", "512 167.4");   // runs out of the area at the back
		// A part that runs out of bounds is still placed and counted, but it gets the warning and
		// the outside material.
		Assert.True(Shown("Выход за границы"));
		Assert.Equal("outside", Find("standContainer/length6/model").renderer.sharedMaterial.name);
		Assert.Equal(1, Listed("Секция 120 см"));
	}

	[Fact]
	public void FloorGhost_GoesWhenLeftOrLeftAlone()
	{
		Ready();
		// The click only makes the ghost; moving off the floor removes it within one frame.
		Run("press btnl60", "click 512 348.5");
		Assert.NotNull(Find("standContainer/length4"));
		Run("move 700 600", "frames 1");
		Assert.Null(Find("standContainer/length4"));
		// A ghost left in place still exists after 60 frames but is gone 50 frames later without
		// ever being placed, so nothing is counted.
		Run("click 512 348.5", "frames 60");
		Assert.NotNull(Find("standContainer/length4"));
		Run("frames 50");
		Assert.Null(Find("standContainer/length4"));
		Assert.Equal(0, Listed("Секция 60 см"));
	}

	[Fact]
	public void FloorPlacement_SnapsToGrid()
	{
		Ready();
		Run("press btnl60");
		Transform stand = Find("standContainer").transform;
		// Each of the three screen points must hit mainPlane, so that the hit point gives the
		// expected snap.
		foreach (var (x, y) in new[] { (470f, 330f), (563f, 301f), (431f, 377f) })
		{
			Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(x, y, 0)), out RaycastHit hit));
			Assert.Equal("mainPlane", hit.collider.name);
			Run("click " + F(x) + " " + F(y));
			Vector3 p = stand.Cast<Transform>().Last().position;
			foreach (var (v, h) in new[] { (p.x, hit.point.x), (p.z, hit.point.z) })
			{
				// A placed coordinate must be a multiple of 0.15 and lie within half a step
				// (0.075, plus a margin) of the hit: a hit at x = 0.52 is 3.47 steps, which rounds
				// to 3 steps, or 0.45, 0.07 away.
				Assert.True(Math.Abs(v / 0.15f - Math.Round(v / 0.15f)) < 1e-3, "off the grid: " + p.ToString("F3"));
				Assert.True(Math.Abs(v - h) <= 0.0751f, "not the nearest grid point: " + p.ToString("F3") + " for " + hit.point.ToString("F3"));
			}
			Assert.Equal(0, p.y);
			// Moving away clears this ghost before the next point is clicked.
			Run("move 700 600", "frames 1");
		}
	}

	[Fact]
	public void ConnectPart_OnThePointsOfPlacedParts()
	{
		Ready();
		Place("btnl60", "mainPlane");
		Run("press btnfeet1", "over standContainer/length4/c1", "frames 1", "move 491.4 345.2", "frames 76", "down 0", "up 0");
		Run("over standContainer/length4/c1", "frames 1");   // a foot is there already: no second one, not even a ghost
		Assert.False(Shown("Невозможно установить секцию"));
		// A second 60 cm section on the same point goes on the foot's far side: 0.6 m × 5 units =
		// 3 along z.
		Run("press btnl60", "over standContainer/length4/c1", "frames 76", "down 0", "up 0", "move 700 600", "frames 1");
		Transform[] parts = Find("standContainer").transform.Cast<Transform>().ToArray();
		// Children keep the order they were added in, and both sections are named length4.
		Assert.Equal(new[] { "length4", "feet1", "length4" }, parts.Select(t => t.name));
		Near(Vector3.zero, parts[1].position);
		Near(new Vector3(0, 0, 3), parts[2].position);
		Assert.All(parts, t => Assert.True(t.GetComponentInChildren<manipulate>().registered));
		Assert.Equal(2, Listed("Секция 60 см"));
		Assert.Equal(1, Listed("Опора 60х15 см"));
	}

	[Fact]
	public void ReadyMadeStand_PlacedAndCounted()
	{
		Preset();
		Transform[] parts = Find("standContainer").transform.Cast<Transform>().ToArray();
		// All seven parts of preset 2 stand on the x = 3 line where it was set down.
		Assert.Equal(7, parts.Length);
		Assert.All(parts, t => Assert.Equal(3, t.position.x, 3));
		Assert.All(parts, t => Assert.True(t.GetComponentInChildren<manipulate>().registered));
		Assert.Equal(2, Listed("Опора 60х15 см"));
		Assert.Equal(3, Listed("Секция 120 см"));
		Assert.Equal(1, Listed("Секция 60 см"));
		Assert.Equal(1, Listed("Секция 30 см"));
	}

	[Fact]
	public void Delete_RemovesPartsBannersAndConnectors()
	{
		Preset();
		// A banner on the 60 cm section's bs1 point is counted under its size name before the
		// section is cut.
		Run("press btnplacat", "over standContainer/length4/bs1", "frames 2", "down 0", "up 0");
		Assert.Equal(1, Listed("Banner_0.600x1.034"));
		Run("press btncut", "over standContainer/length4/model");
		// Hovering with the cut tool only marks the section with the delete material; the click
		// then removes it together with its banner.
		Assert.Equal("delete", Find("standContainer/length4/model").renderer.sharedMaterial.name);
		Run("down 0", "up 0");
		Assert.Null(Find("standContainer/length4"));
		Assert.Null(Find("Banner_0.600x1.034"));
		Assert.Equal(0, Listed("Секция 60 см"));
		Assert.Equal(0, Listed("Banner_0.600x1.034"));
		Assert.Equal(16, Listed("Болты для секций"));
		// a connector on a lamp of preset 4: with no tool it stays; the cut tool shows its ghost colour and deletes it
		Run("press btncut");
		GameObject rack = RaisedRack(At(new Vector3(-9, 0, -8)));
		Run(At(rack.collider.bounds.center), "down 0", "up 0", "frames 80", "down 0", "up 0");
		Run("broadcast standContainer menuSelect 3,0,1,0,0,1", "over standContainer/lamp(Clone)/c1", "frames 76", "down 0", "up 0", "move 0 0", "frames 1");
		connectorManager connector = Find("standContainer/connector").GetComponent<connectorManager>();
		Run("press btncut", "press btncut", "over standContainer/connector", "down 0", "up 0");
		// The connector is compared with != and == rather than Assert.NotNull or Assert.Null, so
		// that UnityEngine.Object's equality decides, and that equality counts a destroyed object
		// as null.
		Assert.True(connector != null);
		Run("press btncut", "move 0 0", "frames 1", "over standContainer/connector");
		Assert.Equal("ghost", connector.contentObject.renderer.sharedMaterial.name);
		Run("down 0", "up 0");
		Assert.True(connector == null);   // destroyed
	}

	[Fact]
	public void Move_DragsAPartAndASelection()
	{
		Ready();
		Place("btnl60", "mainPlane");
		Place("btnl90", "451 348.5");
		Transform a = Find("standContainer/length4").transform, b = Find("standContainer/length5").transform;
		// Dragging with the arrow tool moves the part across the floor: it ends left of x = -1 and
		// stays at y = 0.
		Run("press btnarrow", "over standContainer/length4/model", "down 0", "move 600 360", "frames 5", "up 0");
		Vector3 a1 = a.position;
		Assert.True(a1.x < -1 && a1.y == 0, "not dragged on the floor: " + a1.ToString("F3"));
		// A Shift-click adds the second part, so both parts are selected.
		Run("hold LeftShift", "over standContainer/length5/model", "down 0", "up 0", "release LeftShift");
		Assert.Equal(2, manipulate.selectionList.Count);
		Vector3 b1 = b.position;
		// Dragging one selected part moves the whole selection by the same offset, which Near
		// compares between the two parts.
		Run("over standContainer/length5/model", "down 0", "move 500 300", "frames 5", "up 0");
		Assert.True((b.position - b1).magnitude > 1, "selection not dragged");
		Near(b.position - b1, a.position - a1);
		Run("click 300 700");   // on DragPlane
		Assert.Empty(manipulate.selectionList);
	}

	[Fact]
	public void Rotate_TurnsPartsInTheirSteps()
	{
		Ready();
		Place("btn90r", "mainPlane");
		Place("btnl30g", "627.3 270");
		Place("btnl60", "396.7 270");
		Transform counter = Find("standContainer/rec1").transform;
		// A drag with the rotate tool turns rec1 to 270 degrees.
		Run("press btnrotate", "move 463.1 352.7", "down 0", "move 512 303.8", "frames 3", "up 0");
		Assert.Equal(270, counter.eulerAngles.y, 2);
		// One click on each part turns it by a step of its own: rec1 by 15 degrees, from 270 to
		// 285, arc1 to 90, while length4 ends at 0.
		foreach (string part in new[] { "rec1", "arc1", "length4" })
			Run("over standContainer/" + part + "/model", "down 0", "up 0");
		Assert.Equal(285, counter.eulerAngles.y, 2);
		Assert.Equal(90, Find("standContainer/arc1").transform.eulerAngles.y, 2);
		Assert.Equal(0, Find("standContainer/length4").transform.eulerAngles.y, 2);
	}

	[Fact]
	public void Measure_DrawsTheLineAndTheDistance()
	{
		Ready();
		// The first click anchors the ruler and the mouse sets its other end, with one GL line
		// drawn between them.
		Run("press btnrule", "click 512 348.5", "move 600 400", "frames 2");
		Assert.Single(GL.Lines);
		var l = GL.Lines[0];
		Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(600, 400, 0)), out RaycastHit hit));
		Near(hit.point, l.b);
		Assert.True(Shown("Дистанция: " + ((l.b - l.a).magnitude / 5).ToString("0.00") + " м"));
		// A second click ends the measurement and removes both the line and the text.
		Run("click 600 400", "frames 2");
		Assert.Empty(GL.Lines);
		Assert.DoesNotContain(GUIHost.Drawn, d => (d.text ?? "").StartsWith("Дистанция"));
	}

	// Preset 2, a banner on its 60 cm top section, then (Shift) one on the 30 cm section beside it.
	void MergeBanners()
	{
		Preset();
		Run("press btnplacat", "over standContainer/length4/bs1", "frames 2", "down 0", "up 0");
		Run("move 600 100", "frames 2", "over standContainer/length3/bs1", "hold LeftShift", "down 0", "up 0", "release LeftShift");
	}

	[Fact]
	public void Banners_SizedToTheGapAndMerged()
	{
		Preset();
		Run("press btnplacat");
		Assert.Contains(GUIHost.Drawn, d => (d.text ?? "").StartsWith("Установка плаката"));
		Assert.True(Find("standContainer/length4/bs1").renderer.enabled);
		// Holding LeftControl over the 30 cm section's point puts the taller 0.600x1.334 banner
		// above the section.
		Run("hold LeftControl", "over standContainer/length3/bs1", "frames 1", "release LeftControl");
		Transform big = Find("standContainer/length3/bs1/Banner_0.600x1.334").transform;
		Assert.True(big.position.y > big.parent.position.y);   // the other side of the section
		Run("move 600 100", "frames 1");
		MergeBanners();
		Transform edge = Find("standContainer/length4/bs1").transform;
		// The merged banner is 0.900 wide, the 0.600 and 0.300 widths together, and hangs below
		// the 60 cm section's point, while the 30 cm section keeps no banner.
		Assert.Equal("Banner_0.900x1.034", Assert.Single(edge.Cast<Transform>()).name);
		Assert.True(edge.Cast<Transform>().First().position.y < edge.position.y);
		Assert.Equal(0, Find("standContainer/length3/bs1").transform.childCount);
		// The list drops the old size and counts the merged one instead.
		Assert.Equal(0, Listed("Banner_0.600x1.034"));
		Assert.Equal(1, Listed("Banner_0.900x1.034"));
	}

	// The merged banner is listed under its new name, so deleting its part takes that entry off.
	[Fact]
	public void BannerMerge_DeletingThePartUncountsTheMergedBanner()
	{
		MergeBanners();
		Assert.Equal("Banner_0.900x1.034", Find("Banner_0.900x1.034/front").GetComponent<bannerScript>().listName);
		Run("press btncut", "over standContainer/length4/model", "down 0", "up 0");
		Assert.Null(Find("Banner_0.900x1.034"));
		Assert.Equal(0, Listed("Banner_0.900x1.034"));
		Assert.Equal(0, Listed("Banner_0.600x1.034"));
	}

	// drawStand.checkSize: each size must be a number from 1 to 20; else the warning and all fields back to 5.0.
	[Fact]
	public void SizeDialog_RejectsOutOfRangeAndBadText()
	{
		Boot("designer");
		Run("frames 70");
		string[] Fields() => GUIHost.Drawn.Where(d => d.style == "worksetlabel").Select(d => d.text).ToArray();
		// 0.9 and 20.5 fall outside 1 to 20, and the empty text and the letters are no number at
		// all.
		foreach (string bad in new[] { "0.9", "20.5", "", "abc" })
		{
			Run("click 534 384", @"type \b\b\b" + bad, "press btnok", "frames 1");
			Assert.True(GUIHost.Find("workset") != null, "'" + bad + "' was taken as a size");
			Assert.True(Shown("Размеры должны быть от 1 до 20"));
			Assert.True(new[] { "5.0", "5.0", "5.0" }.SequenceEqual(Fields()), "'" + bad + "' gave " + string.Join(" ", Fields()));
		}
		// The limits themselves are accepted: sizes of 1 and 20 close the dialog.
		Run("click 401 384", @"type \b\b\b1", "click 534 384", @"type \b\b\b20", "press btnok", "frames 1");
		Assert.Null(GUIHost.Find("workset"));
		Assert.True(Shown("1.0м") && Shown("20.0м"));
	}

	// SceneLoader's address check stays in force in the web player: only the portal's address loads level 1.
	[Fact]
	public void SceneLoader_WebPlayerLoadsOnlyFromThePortal()
	{
		Boot("designer");
		Application.isWebPlayer = true;
		// With any other address, reloading level 0 stays on level 0 and the designer never
		// appears.
		Application.absoluteURL = "http://www.elsewhere.example/stand/";
		Run("level 0", "frames 3");   // the loader wakes again, now in the web player
		Assert.Equal(0, Application.loadedLevel);
		Assert.Null(Find("mainPlane"));
		// With the portal's address, the same reload goes on to level 1.
		Application.absoluteURL = "http://www.portal.example/stand/";
		Run("level 0", "frames 1");
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotNull(Find("mainPlane"));
	}
}
