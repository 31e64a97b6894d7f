/*
 * Lets the user retexture the materials of one object's renderer through an in-game window.
 * OnEnable runs init to capture the materials, then assortTextures builds the texture list and the
 * floor and wall palettes. A click toggles selection and tells the selection manager. While the
 * object is selected, OnGUI draws the window, DoMyWindow picks a mode from the chosen texture, and
 * in floor or wall mode doPalette swaps in palette textures and saves each choice as a preference.
 * unhighlight restores the recorded textures and clears the mode, and custom textures and
 * preferences go to the selection manager through calls made by method name.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class highlight : MonoBehaviour
{
	private bool cont;

	private Rect dragWindowRect;

	public Texture[] floorpalette;

	private GUIContent[] floorSelector;

	public Color highlightColor;

	public Shader highlightShader;

	private bool initialized;

	/// <summary>
	/// Index into the two-entry label arrays set in the constructor, so only 0 or 1 is valid.
	/// </summary>
	public int lang;

	private string[] Load_your_own;

	public Texture loadingTexture;

	private Material[] Materials;

	/// <summary>
	/// Texture for each renderer slot that unhighlight puts back; doPalette overwrites a slot's
	/// entry when a palette texture is chosen.
	/// </summary>
	private Texture[] materialTextures;

	/// <summary>
	/// Maps each entry of Textures and Materials back to its slot in originalMaterials.
	/// </summary>
	private int[] MatInd;

	/// <summary>
	/// -1 means no mode, 0 a texture outside both palettes, 1 the floor palette and 2 the wall
	/// palette.
	/// </summary>
	private int mode;

	private int n;

	private int nb;

	private int nf;

	private int nw;

	private Color[] originalColors;

	private Material[] originalMaterials;

	/// <summary>
	/// Selected palette entry, or -1 when the current texture is not in the palette.
	/// </summary>
	private int p_ind;

	private Rect paletteRect;

	private string[] pixels;

	/// <summary>
	/// Selected entry in the texture list, or -1 while none is chosen.
	/// </summary>
	private int sb;

	private Component screenshotgrabber;

	private Vector2 scrollViewVector;

	public bool selected;

	public Component selectionManager;

	private int sh;

	public GUISkin skin1;

	private int sw;

	private Texture[] Textures;

	private string[] textures_on;

	private GUIContent[] textureSelector;

	private Rect texturesRect;

	private Vector2 unitaryTextureScale;

	private bool waitingForTexture;

	public Texture[] wallpalette;

	private GUIContent[] wallSelector;

	public highlight() {
		this.scrollViewVector = new Vector2(0f, 0f);
		this.mode = -1;
		this.sb = -1;
		this.p_ind = -1;
		this.textures_on = new string[]{"textures on ", "tekstury obiektu "};
		this.pixels = new string[]{" (pixels)", " (piksele)"};
		this.Load_your_own = new string[]{"Load your own texture", "Załaduj własną teksturę"};
	}

	/// <summary>
	/// Builds compact lists of only the materials that have a main texture and keeps their slots in
	/// MatInd; for example, slots A (textured), B (none) and C (textured) give Textures [A's, C's]
	/// and MatInd [0, 2]. The window and the list grow by 100 per entry, so two textures give a
	/// window 280 high with a list 200 high. A single texture is preselected so that DoMyWindow's
	/// nb == 1 branch has an index to use.
	/// </summary>
	public virtual void assortTextures()
	{
		Debug.Log("assort");
		this.originalColors = new Color[this.n];
		this.materialTextures = new Texture[this.n];
		UnityScript.Lang.Array textures = new UnityScript.Lang.Array();
		UnityScript.Lang.Array materials = new UnityScript.Lang.Array();
		UnityScript.Lang.Array slots = new UnityScript.Lang.Array();
		for (int i = 0; i < this.n; i++)
		{
			this.originalColors[i] = this.originalMaterials[i].color;
			Texture texture = this.originalMaterials[i].mainTexture;
			this.materialTextures[i] = this.originalMaterials[i].mainTexture;
			if (texture != null)
			{
				textures.Push(texture);
				materials.Push(this.originalMaterials[i]);
				slots.Push(i);
			}
		}
		this.Textures = (Texture[])textures.ToBuiltin(typeof(Texture));
		this.Materials = (Material[])materials.ToBuiltin(typeof(Material));
		this.MatInd = (int[])slots.ToBuiltin(typeof(int));
		this.nb = this.Textures.Length;
		this.dragWindowRect = new Rect(60f, 60f, 240f, 80 + this.nb * 100);
		this.texturesRect = new Rect(20f, 30f, 200f, 100 * this.nb);
		this.paletteRect = new Rect(0f, 0f, 0f, 0f);
		if (this.nb == 1)
		{
			this.sb = 0;
		}
		this.textureSelector = new GUIContent[this.nb];
		for (int j = 0; j < this.nb; j++)
		{
			// Labels show the tiled size, so a 512 x 256 texture with tiling (2, 1) reads " 1024 x
			// 256".
			int width = (int)(this.Textures[j].width * this.Materials[j].mainTextureScale.x);
			int height = (int)(this.Textures[j].height * this.Materials[j].mainTextureScale.y);
			this.textureSelector[j] = new GUIContent(" " + width + " x " + height, this.Textures[j]);
		}
		this.nf = this.floorpalette.Length;
		this.floorSelector = new GUIContent[this.nf];
		for (int k = 0; k < this.nf; k++)
		{
			this.floorSelector[k] = new GUIContent(this.floorpalette[k].name, this.floorpalette[k]);
		}
		this.nw = this.wallpalette.Length;
		this.wallSelector = new GUIContent[this.nw];
		for (int l = 0; l < this.nw; l++)
		{
			this.wallSelector[l] = new GUIContent(this.wallpalette[l].name, this.wallpalette[l]);
		}
		// The grabber is looked up once here; unhighlight later reads and sets its properties by
		// name.
		this.screenshotgrabber = this.selectionManager.gameObject.GetComponent("ScreenshotPro1");
		// OnMouseDown ignores clicks until this flag is set.
		this.initialized = true;
	}

	/// <summary>
	/// The load button appears in modes 0 and 2 and sits just below the list. After a list change,
	/// or on every pass when there is only one texture, the mode is recomputed. A texture found in
	/// the floor palette, or a material name starting with "floor", gives mode 1. Otherwise a match
	/// in the wall palette or a "retex" prefix gives mode 2, and anything else gives mode 0 and
	/// collapses the palette area. If only the name matches, p_ind becomes -1 and no palette entry
	/// is highlighted.
	/// </summary>
	public virtual void DoMyWindow(int windowID)
	{
		GUI.skin = this.skin1;
		if (this.mode == 0 || this.mode == 2)
		{
			if (GUI.Button(new Rect(40f, 100 * this.nb + 40, 160f, 20f), this.Load_your_own[this.lang]))
			{
				object[] args = new object[]
				{
					this.Textures,
					this.materialTextures,
					this.textureSelector[this.sb],
					this.sb,
					this.Materials[this.sb],
					this.MatInd[this.sb],
					this.name
				};
				// Sends the same request as OnMouseDown; in the meantime the material shows
				// loadingTexture at unit tiling.
				UnityRuntimeServices.Invoke(this.selectionManager, "getCustomTexture", args, typeof(MonoBehaviour));
				this.Materials[this.sb].mainTexture = this.loadingTexture;
				this.Materials[this.sb].mainTextureScale = this.unitaryTextureScale;
			}
		}
		this.sb = GUI.SelectionGrid(this.texturesRect, this.sb, this.textureSelector, 1, "btn1");
		if (GUI.changed || this.nb == 1)
		{
			int floorIndex = this.texturesContain(this.floorpalette, this.Textures[this.sb]);
			if (floorIndex != -1 || this.Materials[this.sb].name.Substring(0, 5) == "floor")
			{
				this.mode = 1;
				this.p_ind = floorIndex;
			}
			else
			{
				int wallIndex = this.texturesContain(this.wallpalette, this.Textures[this.sb]);
				if (wallIndex != -1 || this.Materials[this.sb].name.Substring(0, 5) == "retex")
				{
					this.mode = 2;
					this.p_ind = wallIndex;
				}
				else
				{
					this.mode = 0;
					this.paletteRect = new Rect(0f, 0f, 0f, 0f);
				}
			}
		}
		// The drag area covers the whole window.
		GUI.DragWindow(new Rect(0f, 0f, 10000f, 10000f));
	}

	/// <summary>
	/// Draws the palette as a scrolling list of one column, 40 high per entry, inside paletteRect.
	/// A pick replaces the selected material's texture and records it in materialTextures so that
	/// unhighlight keeps it. It also resets tiling to 1, restores the original color, updates the
	/// list thumbnail and saves the key "level;objectName;slot" with the value "mode;paletteIndex".
	/// For example, level 2, object wall3, slot 1 and wall entry 4 give "2;wall3;1" and "2;4".
	/// </summary>
	public virtual void doPalette(GUIContent[] palette)
	{
		this.scrollViewVector = GUI.BeginScrollView(this.paletteRect, this.scrollViewVector, new Rect(0f, 0f, 60f, 40 * palette.Length));
		this.p_ind = GUI.SelectionGrid(new Rect(0f, 0f, 60f, 40 * palette.Length), this.p_ind, palette, 1, "btn1");
		if (GUI.changed)
		{
			this.Textures[this.sb] = palette[this.p_ind].image;
			this.Materials[this.sb].mainTexture = palette[this.p_ind].image;
			this.materialTextures[this.MatInd[this.sb]] = palette[this.p_ind].image;
			this.Materials[this.sb].mainTextureScale = this.unitaryTextureScale;
			this.originalMaterials[this.MatInd[this.sb]].color = this.originalColors[this.MatInd[this.sb]];
			this.textureSelector[this.sb].image = palette[this.p_ind].image;
			string key = Application.loadedLevel.ToString() + ";" + this.name + ";" + this.MatInd[this.sb].ToString();
			string value = this.mode.ToString() + ";" + this.p_ind.ToString();
			Debug.Log(key);
			object[] args = new object[]
			{
				key,
				value
			};
			UnityRuntimeServices.Invoke(this.selectionManager, "SetPreferences", args, typeof(MonoBehaviour));
		}
		GUI.EndScrollView();
	}

	/// <summary>
	/// Reads the renderer's materials for assortTextures: originalMaterials, their count n and the
	/// unit tiling are all set before the first yield, so OnEnable's assortTextures right after the
	/// start can use them.
	/// </summary>
	public virtual System.Collections.IEnumerator init()
	{
		this.originalMaterials = this.renderer.materials;
		this.n = this.originalMaterials.Length;
		this.unitaryTextureScale = new Vector2(1f, 1f);
		yield return null;
	}

	public virtual void Main()
	{
	}

	/// <summary>
	/// assortTextures runs only when both palette arrays are present; otherwise initialized stays
	/// false and clicks are ignored.
	/// </summary>
	public virtual void OnEnable()
	{
		this.StartCoroutine(this.init());
		if (this.floorpalette != null && this.wallpalette != null)
		{
			this.assortTextures();
		}
	}

	/// <summary>
	/// While selected: the texture window and, in modes 1 and 2, the floor or wall palette at the
	/// window's right edge, as high as the window.
	/// </summary>
	public virtual void OnGUI()
	{
		if (this.selected)
		{
			GUI.skin = this.skin1;
			this.dragWindowRect = GUI.Window(1, this.dragWindowRect, this.DoMyWindow, this.textures_on[this.lang] + this.name);
			if (this.mode == 1 || this.mode == 2)
			{
				this.paletteRect = new Rect(this.dragWindowRect.xMax, this.dragWindowRect.y, 80f, this.dragWindowRect.height);
				this.doPalette(this.mode == 1 ? this.floorSelector : this.wallSelector);
			}
		}
	}

	/// <summary>
	/// Each click toggles selection. Selecting notifies the manager and, when a texture is chosen,
	/// requests a custom texture with the same arguments as the load button. Deselecting restores
	/// textures first and then clears the manager's selection with null.
	/// </summary>
	public virtual void OnMouseDown()
	{
		if (this.enabled && this.initialized)
		{
			this.selected = !this.selected;
			if (this.selected)
			{
				object[] args = new object[]
				{
					this.gameObject
				};
				UnityRuntimeServices.Invoke(this.selectionManager, "select", args, typeof(MonoBehaviour));
				// With several textures (or none) no index is chosen until one is picked in the list.
				if (this.sb == -1)
				{
					return;
				}
				object[] args2 = new object[]
				{
					this.Textures,
					this.materialTextures,
					this.textureSelector[this.sb],
					this.sb,
					this.Materials[this.sb],
					this.MatInd[this.sb],
					this.name
				};
				UnityRuntimeServices.Invoke(this.selectionManager, "getCustomTexture", args2, typeof(MonoBehaviour));
				this.Materials[this.sb].mainTexture = this.loadingTexture;
				this.Materials[this.sb].mainTextureScale = this.unitaryTextureScale;
			}
			else
			{
				this.unhighlight();
				object[] args3 = new object[]
				{
					null
				};
				UnityRuntimeServices.Invoke(this.selectionManager, "select", args3, typeof(MonoBehaviour));
			}
		}
	}

	/// <summary>
	/// Linear search using Unity object equality; it returns the first matching index (and logs it)
	/// or -1, so a duplicate reports its first position.
	/// </summary>
	public virtual int texturesContain(Texture[] arr, Texture element)
	{
		int length = arr.Length;
		for (int i = 0; i < length; i++)
		{
			if (arr[i] == element)
			{
				Debug.Log(i);
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Puts each slot's recorded texture back, and resets tiling to 1 only for textured slots whose
	/// texture is in neither palette.
	/// </summary>
	public virtual void unhighlight()
	{
		for (int i = 0; i < this.n; i++)
		{
			this.originalMaterials[i].mainTexture = this.materialTextures[i];
			if (this.materialTextures[i] != null && this.texturesContain(this.wallpalette, this.materialTextures[i]) == -1 && this.texturesContain(this.floorpalette, this.materialTextures[i]) == -1)
			{
				this.originalMaterials[i].mainTextureScale = Vector2.one;
			}
		}
		// The screenshot component is re-enabled only when its enableOnLevLoad property is true.
		if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.screenshotgrabber, "enableOnLevLoad")))
		{
			RuntimeServices.SetProperty(this.screenshotgrabber, "enabled", true);
		}
		this.selected = false;
		// Mode -1 stops OnGUI from drawing the palette on the next selection until DoMyWindow
		// picks a mode again.
		this.mode = -1;
	}
}
