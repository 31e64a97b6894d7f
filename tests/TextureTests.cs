using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Level 2 of the textures program: TextureManager, highlight, retexturizer, rescaleTest,
// ColormenuBrowser, colorSetup, hxConverter.
public class TextureTests : Play
{
	// A picture the page has put under dataPath/user_textures/upload.
	void Upload(string name, int w, int h)
	{
		string dir = Path.Combine(Dir, "user_textures", "upload");
		Directory.CreateDirectory(dir);
		File.WriteAllBytes(Path.Combine(dir, name), new Texture2D(w, h).EncodeToPNG());
	}

	static string Tex(string obj, int slot = 0) => Find(obj).renderer.sharedMaterials[slot].mainTexture.name;
	static string Size(string obj) => Find(obj).GetComponent<MeshFilter>().sharedMesh.bounds.size.ToString("F3");
	static string Scale(string obj) => Find(obj).transform.localScale.ToString("F3");
	static string F3(float x, float y, float z) => new Vector3(x, y, z).ToString("F3");
	static bool Shown(string text) => GUIHost.Drawn.Any(d => d.text == text);
	int Count(string s) => Log.Split(s).Length - 1;

	void Room() { Boot("textures"); Run("level 2", "frames 5"); }

	[Fact]
	public void SelectAndRetexture_AsksThePageAndTakesItsPicture()
	{
		Room();
		Run("over poster", "down 0", "up 0");
		Assert.Contains("ExternalCall: requestTexture(Manager)", Log);
		Assert.Equal("loading", Tex("poster"));
		Upload("wide.png", 40, 10);
		Run("send Manager takeTexture wide.png", "frames 3");
		Assert.Equal("wide", Tex("poster"));
		Assert.Equal(F3(2, 0.5f, 0), Size("poster"));
		Assert.Equal(F3(1, 0.25f, 0.5f), Scale("rotator"));
		Assert.Contains("SetPref; key = 2;poster;0 val = 0;wide.png", Log);
		Run("down 0", "up 0");
		Assert.False(Shown("textures on poster"));
		Assert.Equal("wide", Tex("poster"));
	}

	[Fact]
	public void TextureWindow_ListsTexturesAndPicksFromThePalette()
	{
		Room();
		Run("over floor", "down 0", "up 0");
		GUIRecord win = GUIHost.Drawn.Single(d => d.kind == "window");
		Assert.Equal("textures on floor", win.text);
		GUIRecord list = GUIHost.Drawn.Single(d => d.kind == "grid" && d.texture == "floor_tiles");
		Assert.True(list.rect.height > 0 && win.rect.yMax >= list.rect.yMax, "texture list " + list.rect);
		GUIRecord pick = GUIHost.Drawn.Single(d => d.text == "floor2");
		Assert.Equal(win.rect.xMax, pick.rect.x);
		Run("press floor2");
		Assert.Equal("floor2", Tex("floor"));
		Assert.Contains("SetPref; key = 2;floor;0 val = 1;2", Log);
		// With two textures none is chosen: the click asks nothing until one is picked.
		Run("over shelf", "down 0", "up 0", "frames 1");
		Assert.True(Shown("textures on shelf"));
		Assert.DoesNotContain("Exception", Log);
	}

	// Uploads (kind 0), floor and wall palette picks (kind 1, 2) come back from PlayerPrefs in a new run.
	[Fact]
	public void SaveAndLoadEdits()
	{
		Room();
		Upload("wide.png", 40, 10);
		Run("over poster", "down 0", "up 0", "send Manager takeTexture wide.png", "frames 3", "down 0", "up 0");
		Run("over wall", "down 0", "up 0", "press wall1");
		Run("over floor", "down 0", "up 0", "press floor2", "press save edits");
		Boot("textures");
		Run("level 2", "frames 5");
		Assert.Equal("floor_tiles", Tex("floor"));
		Run("press load edits", "frames 10");
		Assert.Equal("floor2", Tex("floor"));
		Assert.Equal("wide", Tex("poster"));
		Assert.Equal("wall1", Tex("wall"));
		// A level with nothing tagged loads without an error.
		Engine.RegisterLevel(3, () => Build.Obj("rotator"));
		Run("level 3", "frames 2");
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void Retexturizer_AsksThePageAndTakesItsPicture()
	{
		Room();
		Run("over banner", "frames 1");
		Assert.True(Shown("right-click to put your texture on the object"));
		Run("down 1", "up 1");
		Assert.Contains("ExternalCall: requestData(banner, texture, 0)", Log);
		Upload("tall.png", 10, 40);
		Run("send banner takeData banner?tall.png", "frames 3");
		Assert.Equal("tall", Tex("banner", 1));
		Assert.Equal(F3(0.5f, 2, 1), Size("banner"));
		Run("send banner submissionDone", "frames 1");
		Assert.Equal("loading", Tex("banner", 1));
	}

	[Fact]
	public void RescaleButton_ScalesToThePicture()
	{
		Room();
		Run("press rescale");
		Assert.Equal(F3(2, 0.5f, 0), Size("plane111"));
		Assert.Equal(F3(1, 0.25f, 0.5f), Scale("rotator"));
	}

	[Fact]
	public void SwatchPick_PutsItsTexture()
	{
		Room();
		Run("press 021");
		Assert.Equal("oracal3", Tex("swatches"));
	}

	[Fact]
	public void SetColorAndHex()
	{
		Room();
		Run("send ColorSetup setColor 1,0.5,0");
		Assert.True(new Color(1, 0.5f, 0) == Find("Cube/1").renderer.sharedMaterial.color);
		hxConverter hx = Find("ColorSetup").GetComponent<hxConverter>();
		Assert.True(new Color(1, 128 / 255f, 0) == hx.HexToRGB("FF8000"));
		Assert.Equal("FF8000", hx.RGBToHex(new Color(1, 0.5f, 0)));
	}

	// Only upper-case digits are read (a lower-case letter counts 0); fewer than six digits throw.
	[Fact]
	public void HexReadsUpperCaseDigitsOnly()
	{
		Room();
		hxConverter hx = Find("ColorSetup").GetComponent<hxConverter>();
		Assert.True(new Color(0, 128 / 255f, 0) == hx.HexToRGB("ff8000"));
		Assert.Throws<System.IndexOutOfRangeException>(() => hx.HexToRGB("F80"));
	}

	// Unanswered, a selection shows the loading texture until a second click restores the old one;
	// the pending request keeps others from asking, and the late answer lands on the object that asked.
	[Fact]
	public void OneTextureRequestAtATime()
	{
		Room();
		Run("over poster", "down 0", "up 0", "down 0", "up 0");
		Assert.Equal("poster", Tex("poster"));
		Run("over box", "down 0", "up 0");
		Assert.Equal(1, Count("requestTexture"));
		Upload("wide.png", 40, 10);
		Run("send Manager takeTexture wide.png", "frames 3");
		Assert.Equal("wide", Tex("poster"));
	}

	// The palette follows the material's name: "floor..." the floor palette, "retex..." the wall
	// palette with the load button, anything else the load button alone, which asks the page again
	// once the page has answered.
	[Fact]
	public void WindowModeFollowsMaterial()
	{
		Room();
		Run("over box", "down 0", "up 0", "frames 1");
		Assert.True(Shown("Load your own texture") && !Shown("wall1") && !Shown("floor1"));
		Upload("wide.png", 40, 10);
		Run("send Manager takeTexture wide.png", "frames 3", "press Load your own texture");
		Assert.Equal(2, Count("requestTexture"));
		Assert.Equal("loading", Tex("box"));
		Run("over box", "down 0", "up 0", "over wall", "down 0", "up 0", "frames 1");
		Assert.True(Shown("wall1") && Shown("Load your own texture") && !Shown("floor1"));
	}

	// With autosave each choice is stored at once and a level load puts the stored ones back.
	[Fact]
	public void AutosaveStoresAndRestoresOnLevelLoad()
	{
		Boot("textures");
		Find("Manager").GetComponent<TextureManager>().autosave = true;
		Run("level 2", "frames 5", "over floor", "down 0", "up 0", "press floor1");
		Boot("textures");
		Find("Manager").GetComponent<TextureManager>().autosave = true;
		Run("level 2", "frames 10");
		Assert.Equal("floor1", Tex("floor"));
	}

	// An answer with no open request only shows the loading texture; a request stays the only one
	// until submissionDone.
	[Fact]
	public void RetexturizerAsksOnceUntilSubmitted()
	{
		Room();
		Run("send banner takeData banner?tall.png", "frames 2");
		Assert.Equal("loading", Tex("banner", 1));
		Assert.Equal("(1.000, 1.000, 1.000)", Size("banner"));
		Run("over banner", "down 1", "up 1", "down 1", "up 1");
		Assert.Equal(1, Count("requestData"));
		Run("send banner submissionDone", "down 1", "up 1");
		Assert.Equal(2, Count("requestData"));
	}

	// Only a Polish player gets the Polish texts: retexturizer's tip, highlight's window and button.
	[Fact]
	public void PolishPlayerGetsPolishTexts()
	{
		Boot("textures", SystemLanguage.Polish);
		Run("level 2", "frames 5", "over banner", "frames 1");
		Assert.True(Shown("kliknij obiekt prawym przyciskiem myszy aby umieścić na nim swoją teksturę"));
		Run("over box", "down 0", "up 0", "frames 1");
		Assert.True(Shown("tekstury obiektu box") && Shown("Załaduj własną teksturę"));
	}
}
