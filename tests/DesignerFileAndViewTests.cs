using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

// The designer from banner pictures to quitting, and the rules it rests on, played through the example's designer program.
public class DesignerFileAndViewTests : Designer
{
	const string Front = "standContainer/length4/bs1/Banner_0.600x1.034/front";

	// A small picture written by the test (the data folder is the player's dataPath).
	void Png(string file)
	{
		string path = Path.Combine(Dir, file);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, new Texture2D(8, 8).EncodeToPNG());
	}

	// The poster tool and a click on a section's edge (bs1 of length4 gives Banner_0.600x1.034).
	void Hang(string edge = "length4/bs1") => Run("press btnplacat", "over standContainer/" + edge, "frames 2", "down 0", "up 0");

	// The arrow tool, a click on a banner's face, logo.png picked in the file window.
	void Print(string face) => Run("press btnarrow", "over " + face, "down 0", "up 0", "press logo.png", "press Open", "frames 2");

	// The camera panned with the middle button so that it looks at the stand's +x side.
	void PanRight() => Run("move 512 348.5", "down 2", "move 700 348.5", "frames 3", "up 2");

	void Save() => Run("press btnproject", "press btnsave", "frames 1");

	// Project menu, open, the first row of the file window, Open.
	void Open() => Run("press btnproject", "press btnopen", "click 650 473", "press Open", "frames 3");

	// The parts list as the user reads it (project menu, list): name -> count, and the overall size last.
	Dictionary<string, string> Counts()
	{
		Run("press btnproject", "press btnpay", "frames 1");
		var rows = GUIHost.Drawn.Where(r => r.style == "countlistlabels").Select(r => r.text).ToList();
		var d = new Dictionary<string, string>();
		for (int i = 0; i + 1 < rows.Count; i += 2)
			d[rows[i].TrimEnd(':', ' ')] = rows[i + 1];
		d["size"] = rows.Last();
		return d;
	}

	// The texts of the file window's rows.
	static List<string> Rows() => GUIHost.Drawn.Where(r => r.style == "listScrollview").Select(r => r.text).ToList();

	static Texture Tex(GameObject face) => face.renderer.material.mainTexture;

	static bool OnGrid(float v) => Mathf.Abs(v / 0.015f - Mathf.Round(v / 0.015f)) < 0.01f;

	[Fact]
	public void BannerPicture_PickedInTheFileWindow()
	{
		Preset();
		Png("BannerImages/logo.png");
		Hang();
		Print(Front);
		GameObject front = Find(Front);
		Assert.Equal("logo", Tex(front).name);
		Assert.EndsWith("BannerImages/logo.png", front.GetComponent<bannerScript>().texturePath);
		// Cancel, and Escape, put the old texture back.
		foreach (string close in new[] { "press Cancel", "key Escape" })
		{
			Run("over " + Front, "down 0", "up 0", close, "frames 1");
			Assert.Equal("logo", Tex(front).name);
			Assert.False(ImageFileFinder.isWindowOpened);
		}
	}

	// Parts placed one by one, then the list from the project menu: each part, 4 screws and 4 nuts a section or
	// arc, 4 screws a foot, and the overall size.
	[Fact]
	public void PartsList_CountsThePartsPlaced()
	{
		Ready();
		Place("btnl60", "mainPlane");
		Run("press btnfeet1", "over standContainer/length4/c1", "frames 1", "move 491.4 345.2", "frames 76", "down 0", "up 0");
		Place("btnl30g", "627.3 270");
		Run("send mainPlane updateExtrasList 0");   // an extra part's row, counted from zero
		var c = Counts();
		Assert.Equal("1", c["Секция 60 см"]);
		Assert.Equal("1", c["Угловая 30 градусов уст. м."]);
		Assert.Equal("1", c["Опора 60х15 см"]);
		Assert.Equal("8", c["Болты для секций"]);
		Assert.Equal("8", c["Гайки"]);
		Assert.Equal("4", c["Болты для опор"]);
		Assert.Equal("Общие габариты: 1.36x1.25x0.20", c["size"]);
	}

	[Fact]
	public void Save_WritesTheStandAsXml()
	{
		Preset();
		Png("BannerImages/logo.png");
		// hung and saved on a player whose numbers have a decimal comma
		CultureInfo was = CultureInfo.CurrentCulture, comma = (CultureInfo)was.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		CultureInfo.CurrentCulture = comma;
		Hang();
		Print(Front);
		List<string> stand = Stand();
		Save();
		CultureInfo.CurrentCulture = was;
		string file = Directory.GetFiles(Path.Combine(Dir, "screenshots"), "scene*.xml").Single();
		XElement root = XDocument.Load(file).Root;
		Assert.NotNull(root.Element("buildupArea").Element("hmax"));
		Assert.Equal(7, root.Elements().Count(e => e.Name.LocalName.StartsWith("length") || e.Name.LocalName.StartsWith("feet")));
		XElement banner = root.Descendants("childElement").Single();
		Assert.Equal("Banner_0.600x1.034", (string)banner.Attribute("name"));
		Assert.EndsWith("BannerImages/logo.png", banner.Element("childTexture").Value);
		Assert.Contains(GUIHost.Drawn, r => r.style == "screenshot" && r.text.Contains(file));
		// a second banner on the same edge: opened and saved again, the edge keeps both
		XElement other = new XElement(banner);
		other.Element("childPosition").Value = "3.000;5.000;-1.000";
		banner.AddAfterSelf(other);
		root.Document.Save(file);
		Open();
		Assert.Empty(stand.Except(Stand()));
		File.Delete(file);
		Save();
		var saved = XDocument.Load(Directory.GetFiles(Path.Combine(Dir, "screenshots"), "scene*.xml").Single()).Descendants("childElement");
		Assert.Equal(new[] { 2 }, saved.GroupBy(e => e.Parent).Select(g => g.Count()));
		Assert.Contains(saved, e => e.Element("childPosition").Value == "3.000;5.000;-1.000");
	}

	// The saved stand opened over another stand on another area gives the same stand, area and counts.
	[Fact]
	public void Open_RebuildsTheSavedStandAndCountsOnlyIt()
	{
		Preset();
		Png("BannerImages/logo.png");
		Hang();
		Print(Front);
		PanRight();
		Print("standContainer/length4/bs1/Banner_0.600x1.034/back");
		Hang("length4/bs2");   // a banner on a 270-degree edge
		List<string> saved = Stand();
		var counts = Counts();
		Vector3 area = StandScript.areaBounds.size;
		Assert.Equal(9, saved.Count);
		Assert.Contains(saved, s => s.StartsWith("Banner_0.600x1.034") && s.EndsWith("logo/logo"));
		Save();
		Run("key Space", "press btnproject", "press btnnew", "press btnyes");
		Run("click 401 384", "type \b\b\b\b\b10", "press btnok", "press btnelem", "press btnitem3", "click 451 348.5");
		Open();
		Vector3 cam = Camera.main.transform.position;
		Run("axis Mouse ScrollWheel 1", "frames 1");
		Assert.NotEqual(cam, Camera.main.transform.position);   // the wheel zooms again once the window is closed
		Assert.Equal(saved, Stand());
		Assert.Equal(counts, Counts());
		Near(area, StandScript.areaBounds.size, 0.01f);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void PartsListFile_ListsPartsBannersAndTheNote()
	{
		Preset();
		Hang();
		Run("send FileIO saveSpec " + Dir + "/spec");
		string[] lines = File.ReadAllLines(Path.Combine(Dir, "spec_partList.txt"));
		Assert.Contains("Секция 120 см :   3 pcs.", lines);
		Assert.Contains("Banner_0.600x1.034 м :   1 pcs.", lines);
		Assert.Contains("Болты для опор :   8 pcs.", lines);
		Assert.Contains("Insert note", lines);
	}

	[Fact]
	public void Screenshot_WritesAPngWithThePanelsHidden()
	{
		Ready();
		Run("press btnproject", "press btnscreenshot", "frames 2");
		string shot = Directory.GetFiles(Path.Combine(Dir, "screenshots"), "*.png").Single();
		Assert.True(new FileInfo(shot).Length > 0);
		Assert.Contains(GUIHost.Drawn, r => r.style == "screenshot" && r.text.Contains(shot));
	}

	[Fact]
	public void NewStand_ClearsOnYesOnly()
	{
		Preset();
		Run("press btnproject", "press btnnew", "press btnno", "frames 1");
		Assert.Equal(7, Find("standContainer").transform.childCount);
		Assert.DoesNotContain(GUIHost.Drawn, r => r.style == "newdoc" || r.style == "workset");
		Run("press btnproject", "press btnnew", "press btnyes", "frames 1");
		Assert.Equal(0, Find("standContainer").transform.childCount);
		Assert.Contains(GUIHost.Drawn, r => r.style == "workset");
		Assert.Equal(new[] { "4.995", "4.995", "5" }, GUIHost.Drawn.Where(r => r.style == "worksetlabel").Select(r => r.text));
		Assert.DoesNotContain("Секция 120 см", Counts().Keys);
	}

	[Fact]
	public void Instructions_OpenAndClose()
	{
		Ready();
		Run("press btnproject", "press btninstr", "frames 1");
		Assert.Contains(GUIHost.Drawn, r => r.style == "instr_title");
		Assert.Contains(GUIHost.Drawn, r => r.texture == "setups");
		Run("press btnclose", "frames 1");
		Assert.DoesNotContain(GUIHost.Drawn, r => r.style == "instr_title");
		Assert.True(Cameraorbit.mouseWheel);
	}

	[Fact]
	public void Camera_OrbitsZoomsDescendsAndPans()
	{
		Ready();
		Transform cam = Camera.main.transform, pivot = Find("Manager/pivot").transform;
		Vector3 start = cam.position;
		float d = Vector3.Distance(cam.position, pivot.position);
		Run("down 1", "axis Mouse X 0.1", "axis Mouse Y -0.5", "frames 1", "up 1");
		Assert.True(Vector3.Distance(start, cam.position) > 1);
		Assert.Equal(d, Vector3.Distance(cam.position, pivot.position), 2);
		Run("send \"Main Camera\" Descend", "frames 60");
		Assert.Equal(start.y, cam.position.y, 2);
		Run("axis Mouse ScrollWheel 1", "frames 1");
		Assert.True(Vector3.Distance(cam.position, pivot.position) < d - 1);
		Vector3 c0 = cam.position, m0 = Find("Manager").transform.position;
		Run("move 512 348.5", "down 2", "move 512 300", "frames 3", "up 2");
		Vector3 shift = Find("Manager").transform.position - m0;
		Assert.True(shift.magnitude > 1);
		Assert.Equal(0, Vector3.Distance(c0 + shift, cam.position), 3);
	}

	[Fact]
	public void AreaHandles_DragASideAndResizeTheArea()
	{
		Ready();
		Transform right = Find("sideRight").transform, left = Find("sideLeft").transform, front = Find("sideFront").transform;
		Run("over sideRight", "down 0", "move 224 348", "frames 3");
		Assert.Equal(1f, right.renderer.material.color.a);
		float x = right.position.x;
		Assert.True(x > 13);
		Assert.True(OnGrid(x));
		Assert.Equal(-x, left.position.x, 4);
		Assert.Equal(2 * x, front.localScale.x, 3);
		Assert.Equal(2 * x, Find("mainPlane").transform.localScale.x, 3);
		Run("up 0");
		Assert.Equal(0.5f, right.renderer.material.color.a);
	}

	[Fact]
	public void PlatformMove_MovesTheStandOnTheGridInsideTheArea()
	{
		Ready();
		Run("press btnelem", "press btnitem3", "over mainPlane", "down 0", "up 0", "send mainPlane moveStand");
		Transform platform = Find("platform(Clone)").transform;
		Run("over platform(Clone)", "down 0", "move 0 348", "frames 4");
		Assert.Equal(StandScript.areaBounds.max.x, platform.position.x + platform.localScale.x / 2, 3);   // held at the area's edge
		Run("up 0", "frames 1");
		Vector3 p = Find("standContainer").transform.position;
		Assert.True(p.x > 1);
		Assert.True(OnGrid(p.x) && OnGrid(p.z));
		Assert.Null(Find("platform(Clone)"));
	}

	[Fact]
	public void LampsAndHolders_OnTheRackAndTheFrame()
	{
		Ready();
		GameObject rack = RaisedRack();
		Run(At(rack.collider.bounds.center), "down 0", "up 0");
		manipulate lamp = Find("standContainer/lamp(Clone)").GetComponentInChildren<manipulate>();
		Run("frames 80");   // the cursor stays on the ghost until approve has run
		Assert.True(lamp.approved);
		Run("down 0", "up 0");
		Assert.True(lamp.registered);
		Run("broadcast standContainer menuSelect 6,0,1,0,0,1", "move 0 0", "frames 1", At(lamp.collider.bounds.center), "frames 1", "down 0", "up 0");
		manipulate holder = Find("standContainer/holder1(Clone)").GetComponentInChildren<manipulate>();
		Run(At(holder.collider.bounds.center), "frames 80", "down 0", "up 0");
		Assert.True(holder.registered);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void Quit_AsksFirst()
	{
		Ready();
		Run("quit", "frames 1");
		Assert.Contains(GUIHost.Drawn, r => r.style == "closeWnd");
		Run("press btnno", "frames 1");
		Assert.True(Engine.Running);
		Assert.DoesNotContain(GUIHost.Drawn, r => r.style == "closeWnd");
		Run("quit", "frames 1", "press btnyes");
		Assert.False(Engine.Running);
	}

	// ---- the rules the designer rests on ----

	static string F(Vector3 v, float k) => string.Format(CultureInfo.InvariantCulture, "({0},{1},{2})",
		Mathf.Round(v.x * k) / k + 0f, Mathf.Round(v.y * k) / k % 360 + 0f, Mathf.Round(v.z * k) / k + 0f);

	// Each part and banner of the stand: name, position, turn, banners' world size and their faces' pictures.
	List<string> Stand()
	{
		var l = new List<string>();
		foreach (Transform t in Find("standContainer").GetComponentsInChildren<Transform>())
			if (t.GetComponent<itemManager>() != null)
				l.Add(t.name + F(t.position, 100) + F(t.eulerAngles, 1));
			else if (t.name.StartsWith("Banner_"))
			{
				bannerScript b = t.GetComponentInChildren<bannerScript>();
				l.Add(t.name + F(t.position, 100) + F(t.eulerAngles, 1) + F(t.lossyScale, 100) + Tex(b.gameObject)?.name + "/" + Tex(b.backSide)?.name);
			}
		l.Sort();
		return l;
	}

	[Fact]
	public void FileWindow_ShowsOnlyItsFiles_AndChangesFolder()
	{
		Preset();
		// a window opened with no receiver set closes on Cancel
		Run("send FileIO OpenFileWindow", "press Cancel", "frames 1");
		Assert.False(ImageFileFinder.isWindowOpened);
		Assert.DoesNotContain("Exception", Log);
		Png("BannerImages/logo.png");
		Png("BannerImages/sub/inner.jpg");
		File.WriteAllText(Path.Combine(Dir, "BannerImages", "notes.txt"), "x");
		Hang();
		Run("press btnarrow", "over " + Front, "down 0", "up 0", "frames 1");
		Assert.Equal(new[] { "sub", "logo.png" }, Rows());
		// a folder row opened: its content shows
		Run("press sub", "press Open", "frames 1");
		Assert.Equal(new[] { "inner.jpg" }, Rows());
		// the path popup: the parent's entry opens it again, and Return opens no file picked in the other folder
		Run("press inner.jpg", "press popupButton", "frames 1", "press BannerImages", "frames 1", "key Return", "frames 1");
		Assert.Equal(new[] { "sub", "logo.png" }, Rows());
		Run("press Cancel", "frames 1");
		// the stand's window lists only *.xml
		File.WriteAllText(Path.Combine(Dir, "screenshots", "a.xml"), "<standdata/>");
		Png("screenshots/b.png");
		Run("press btnproject", "press btnopen", "frames 1");
		Assert.Equal(new[] { "a.xml" }, Rows());
	}

	[Fact]
	public void Cameraorbit_KeepsItsLimits()
	{
		Ready();
		Transform cam = Camera.main.transform, pivot = Find("Manager/pivot").transform;
		Run("axis Mouse ScrollWheel -30", "frames 1");
		Assert.Equal(50, Vector3.Distance(cam.position, pivot.position), 2);
		Run("axis Mouse ScrollWheel 30", "frames 1");
		Assert.Equal(5, Vector3.Distance(cam.position, pivot.position), 2);
		Run("down 1", "axis Mouse Y -5", "frames 1");
		Assert.Equal(80, cam.eulerAngles.x, 1);
		Run("axis Mouse Y 10", "frames 1", "up 1");
		Assert.Equal(0.8, cam.position.y, 2);   // as low as viewerYmin lets it
		// Descend from closer than the start height is high must leave the camera a pose above viewerYmin.
		Run("send \"Main Camera\" Descend", "frames 60");
		Assert.False(float.IsNaN(cam.position.y));
		Assert.True(cam.position.y >= 0.8f);
	}

	[Fact]
	public void AreaSides_SnapMirrorAndKeepTheProtectedArea()
	{
		Ready();
		builtupAreaSetup area = Find("mainPlane").GetComponent<builtupAreaSetup>();
		Transform back = Find("sideBack").transform, front = Find("sideFront").transform, left = Find("sideLeft").transform, right = Find("sideRight").transform;
		float minZ = area.currentBounds.min.z;
		Run("over sideBack", "down 0", At(new Vector3(0, -0.02f, 16)), "frames 2", "up 0");
		float z = back.position.z;
		Assert.True(z > 13 && OnGrid(z));
		Assert.Equal(-z, front.position.z, 4);
		Assert.Equal(z, area.currentBounds.max.z, 4);   // the back (max) edge
		Assert.Equal(minZ, area.currentBounds.min.z, 4);
		// into the protected area a side does not go
		Run("over sideLeft", "down 0", At(new Vector3(-1, -0.02f, 0)), "frames 2", "up 0");
		Assert.Equal(-12.5f, left.position.x, 3);
		// out of startup mode (as an opened stand leaves it) the opposite side stays
		area.startupMode = false;
		Run("over sideRight", "down 0", At(new Vector3(14, -0.02f, 0)), "frames 2", "up 0");
		float x = right.position.x;
		Assert.True(x > 13 && OnGrid(x));
		Assert.Equal(-12.5f, left.position.x, 3);
		Assert.Equal(x, area.currentBounds.max.x, 4);
	}

	[Fact]
	public void LampGhost_FacesAwayFromTheSide_LivesUnderTheCursor_GoesWhenLeft()
	{
		Ready();
		Transform rack = RaisedRack().transform;
		Run(At(rack.TransformPoint(new Vector3(0.2f, 0.8f, 2))), "down 0", "up 0", "frames 20");
		GameObject lamp = Find("standContainer/lamp(Clone)");
		Assert.NotNull(lamp);
		Assert.Equal(180, Mathf.Round(lamp.transform.eulerAngles.y));
		Run("move 0 0", "frames 2");
		Assert.Null(Find("standContainer/lamp(Clone)"));
		// a click on the near side: the lamp faces the other way
		Run(At(rack.TransformPoint(new Vector3(-0.2f, 0.8f, 2))), "down 0");
		Assert.Equal(0, Mathf.Round(Find("standContainer/lamp(Clone)").transform.eulerAngles.y) % 360);
	}
}
