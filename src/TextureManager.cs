/*
 * Lets the user pick scene objects and retexture them with images downloaded from the player's
 * data path, recording each change as a preference. A texture request stores its targets in the
 * gCT fields and asks the host page through an external call; takeTexture later downloads the
 * named image and writes it into those targets. Each change is queued as a key/value pair in
 * Preferences. That pair goes to PlayerPrefs at once when autosave is on, or through the save
 * button otherwise. On level load, tagged objects get a configured highlight component, init may
 * replay stored preferences, and OnGUI then switches selection mode on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class TextureManager : MonoBehaviour {
public Texture loadingTexture;

private string adp;
private int i1;
/// <summary>
/// True while selection mode is off; highlight scripts are enabled only while it is false.
/// </summary>
private bool idle=true;
private GameObject selectedObject;
public GameObject[] selectableObjects=new GameObject[0];
private string[] selection_tool={"selection tool","zaznaczanie obiektów"};

public GUISkin skin1;

public Shader highlightShader;
public Color highlightColor;
public Texture[] floorpalette;
public Texture[] wallpalette;
private Rect textureSwapRect;
public bool autosave;
private string logInfo="";
public Texture[] icons;
public Texture[] prefIcons;
private GameObject floor;

public Camera mCamera; // camera used for screenshot
private Component screenshotgrabber;

/// <summary>
/// Set true before or during init and false when init ends; while true, the save button does
/// nothing, load does not restart init, and OnGUI does not switch selection mode on.
/// </summary>
private bool ifl=true;
/// <summary>
/// Flat pairs: each even index holds a key and the next odd index holds its value.
/// </summary>
private List<string> Preferences;
public bool requestInProgress = false;
private GameObject textureCaller;
private Texture icon;
private string[] save_edits={"save edits","zapisz edycję"};

private ObjectRotator rotator_script;
private string[] load_edits={"load edits","wczytaj edycję"};
/// <summary>
/// Index into every two-entry label array: 0 by default, 1 when the system language is Polish.
/// </summary>
private int lang=0;
private string[] The_texture={"Downloading the texture ","Pobieranie tekstury "};
private bool downloading;
private Rect downloadingInfo;
private string loadedImgName="";

private float imgLoadingProgress;

/// <summary>
/// Set the first time OnLevelWasLoaded starts init; until then, a load of level 1 skips that step.
/// </summary>
private bool iaf=false;

private WWW newImgWWW;
private Vector3 imgratio = Vector3.one;

private Texture[] gCT_Tex0;
private Texture[] gCT_Tex1;
private GUIContent gCT_guiTex;
private int gCT_sb;
private Material gCT_Mat;
private int gCT_ind;
private string gCT_name;

/// <summary>
/// Draws the download window: a strip whose width follows progress (0.25 gives 100 of 400 pixels),
/// with the whole window as the drag area.
/// </summary>
public void DoMyWindow (int windowID) {
       GUI.Box(new Rect(50.0f,28.0f,400.0f*newImgWWW.progress,12.0f),"","loadingstrip");
    GUI.DragWindow (new Rect (0,0, 10000,10000));
		}
/// <summary>
/// Records where a texture should go and asks the host page for one; ignored while another request
/// is pending or a screenshot upload reports busy.
/// </summary>
public void getCustomTexture(Texture[] Tex0,Texture[] Tex1,GUIContent guiTex,int sb, Material Mat, int ind, string name) {
if (screenshotgrabber==null||screenshotUploading()==false)
	if(requestInProgress==false)
		{
			requestInProgress=true;
			// Captured now, so a later selection change does not redirect the mesh rescale in
			// takeTexture.
			textureCaller=selectedObject;
			gCT_Tex0=Tex0;
			gCT_Tex1=Tex1;
			gCT_guiTex=guiTex;
			gCT_sb=sb;
			gCT_Mat=Mat;
			gCT_ind=ind;
			gCT_name=name;
			Application.ExternalCall("requestTexture","Manager");
			}
		}

/// <summary>
/// Reads a public field, or else a property, named uploading by reflection; only a boolean true
/// counts, so a missing member or non-boolean gives false.
/// </summary>
private bool screenshotUploading() {
	object value=null;
	Type type=screenshotgrabber.GetType();
	FieldInfo field=type.GetField("uploading");
	if (field!=null) value=field.GetValue(screenshotgrabber);
	else {
		PropertyInfo property=type.GetProperty("uploading");
		if (property!=null) value=property.GetValue(screenshotgrabber,null);
	}
	return value is bool && (bool)value;
}

/// <summary>
/// Unhighlights the previous selection first, relying on the highlight component that
/// OnLevelWasLoaded adds to every selectable object.
/// </summary>
public void select(GameObject sel) {
	if (selectedObject!=null) selectedObject.GetComponent<highlight>().unhighlight();
	selectedObject = sel;
}

/// <summary>
/// Entering idle unhighlights selected objects, disables every highlight script and clears the
/// selection; leaving idle enables them. i1 alternates between 0 and 1.
/// </summary>
public void toggleSelectionMode() {
	idle=!idle;
	i1++;
	i1=i1%2;
	for (int i=0; i<selectableObjects.Length; i++)
		{
		highlight hscript=selectableObjects[i].GetComponent<highlight>();
		if (idle&&hscript.selected) hscript.unhighlight();
		hscript.enabled=!idle;
		}
	if (idle) selectedObject=null;
}

/// <summary>
/// Completes a pending getCustomTexture request; with none pending it only records the name.
/// </summary>
public IEnumerator takeTexture(string imgName){
	loadedImgName=imgName;
	if (requestInProgress){
		//wczytujemy url tekstury
		string prefKey=Application.loadedLevel+";"+gCT_name+";"+gCT_ind;
		string newImageUrl=adp+"/user_textures/upload/"+imgName;
		newImgWWW=new WWW(newImageUrl);
		downloading=true;
		yield return newImgWWW;
		// A failed download changes nothing and stores nothing.
		if (newImgWWW.error!=null) {downloading=false; requestInProgress=false; yield break;}
		// Read once: each read of a download's texture makes a new texture.
		Texture2D newTex=newImgWWW.texture;
		newImgWWW.Dispose();
		float th=newTex.height;
		float tw=newTex.width;
			// Factors whose product is 1: a 200x50 image gives x = sqrt(4) = 2 and y = sqrt(0.25)
			// = 0.5.
			imgratio.x=Mathf.Sqrt(tw/th);
		imgratio.y=Mathf.Sqrt(th/tw);

		textureCaller.GetComponent<Bendmod2>().meshscale(imgratio);
		if (rotator_script!=null) rotator_script.setRatio(imgratio);
		
	// The same texture goes into both caller arrays (at sb and at ind), the material and the GUI
	// content.
	gCT_Tex0[gCT_sb]=newTex;
	gCT_Mat.mainTexture=newTex;	
	gCT_Mat.mainTextureScale = Vector2.one;	
	gCT_Tex1[gCT_ind]=newTex;	
	gCT_guiTex.image=newTex;	
		downloading=false;
		// Type 0 marks an uploaded image; GetPreferences also handles types 1 and 2 as palette
		// indices.
		string prefValue= "0;"+imgName;
		SetPreferences(prefKey,prefValue);
		requestInProgress=false;
		} 

	}


/// <summary>
/// Queues a pair for SaveEdits and, with autosave on, also writes it to PlayerPrefs immediately.
/// </summary>
public void SetPreferences(string key, string val){
Debug.Log("SetPref; key = "+key+" val = "+val);
			Preferences.Add(key);
			Preferences.Add(val);
		if (autosave){
		PlayerPrefs.SetString(key,val);
		PlayerPrefs.Save();
		//voila! 
		}
		}

/// <summary>
/// Writes the queued pairs in order, so for a repeated key the last queued value wins, then flushes
/// once.
/// </summary>
public void SaveEdits(){
if (Preferences.Count>1) Debug.Log("SavePref; key = "+Preferences[0]+" val = "+Preferences[1]);
for (int i=0;i<Preferences.Count;i+=2)
			{
				string key=Preferences[i];
				string val=Preferences[i+1];
	PlayerPrefs.SetString(key,val);
			}
		PlayerPrefs.Save();
}

/// <summary>
/// Per material slot, looks up level;objectName;slot and applies the stored value: type 0 downloads
/// the named upload, while 1 and 2 pick floorpalette or wallpalette entries by index.
/// </summary>
public IEnumerator GetPreferences(int lev) {
Debug.Log("GetPref");
string prefkey=null;
string prefvalue=null;
			// One frame is yielded after each object's slots are handled.
			for (int i=0; i<selectableObjects.Length; i++)
			{	
				if (selectableObjects[i].renderer!=null){
		// renderer.materials returns this object's own material instances, so changes stay on this
		// object.
		Material[] Mats = selectableObjects[i].renderer.materials;
			int n = Mats.Length;
			for (int slot=0; slot<n; slot++)
				{
	prefkey=lev+";"+selectableObjects[i].name+";"+slot;
	if(PlayerPrefs.HasKey(prefkey))
	{
	prefvalue=PlayerPrefs.GetString(prefkey);
	Debug.Log("prefs"+prefvalue);
	// "1;3" splits into type "1" and palette index 3.
	string[] prefvalues = prefvalue.Split(";"[0]);
	switch(prefvalues[0]){
	case "0":
		//loadtexture
		loadedImgName=prefvalues[1];
		newImgWWW=new WWW(adp+"/user_textures/upload/"+loadedImgName);
		downloading=true;
		// Downloads run one at a time; a failed one leaves the slot's material unchanged.
		yield return newImgWWW;
		downloading=false;
		if (newImgWWW.error==null)
		{
			Mats[slot].mainTexture=newImgWWW.texture;
			Mats[slot].mainTextureScale = Vector2.one;
			}
		
		break;
	case "1":
	Debug.Log(selectableObjects[i].name+" floor "+prefvalues[1]);
		Mats[slot].mainTexture=floorpalette[int.Parse(prefvalues[1])];
		break;
	case "2":
		Mats[slot].mainTexture=wallpalette[int.Parse(prefvalues[1])];
			break;
	}
	}
}}			yield return null;
		}}


/// <summary>
/// Waits a frame, then replays stored preferences only if autosave is on or ifl was false on entry
/// (the load button); afterwards every highlight script sorts its textures and ifl clears.
/// </summary>
public IEnumerator init() {

	yield return null;
	if (autosave||!ifl) {
		ifl=true;
		yield return StartCoroutine(GetPreferences(Application.loadedLevel));
	}
	for (int i=0; i<selectableObjects.Length; i++)
			{	
			 highlight hscript=selectableObjects[i].GetComponent<highlight>();
			 	hscript.assortTextures();	
			} ifl=false;
}

public void OnGUI () {
	GUI.depth=0;
	GUI.skin = skin1;
	// Level 0 gets no interface.
	if (Application.loadedLevel!=0){
	int sw=Screen.width;
	int sh=Screen.height;
	
	if (downloading) {	
			downloadingInfo=GUI.Window(2,downloadingInfo, DoMyWindow,The_texture[lang]+loadedImgName); 
			// Centres the window for the next frame: on 1280x720 it sits at (390, 330), 500 by 60.
			downloadingInfo=new Rect(sw/2-250,sh/2-30,500,60);
		} 
	// Manual load and save buttons exist only when autosave is off; hovering shows a tooltip below
	// and to the right.
	if (!autosave) {
		Rect but =new Rect(6,6,36,36);
		if (GUI.Button (but,new GUIContent (prefIcons[0],load_edits[lang]))) {
		// Leaves selection mode first, which clears highlights and the selection.
		if (!idle) toggleSelectionMode();
		if (!ifl) StartCoroutine(init());
			}
			if (GUI.tooltip==load_edits[lang]) GUI.Box(new Rect(but.xMax+6,but.yMax+6,120,16),GUI.tooltip,"tt");
		Rect but2 =new Rect(6,48,36,36);
		if (GUI.Button (but2,new GUIContent (prefIcons[1],save_edits[lang]))&&!ifl) SaveEdits();
		if (GUI.tooltip==save_edits[lang]) GUI.Box(new Rect(but2.xMax+6,but2.yMax+6,120,16),GUI.tooltip,"tt");
			}
		
	// Once init has finished, selection mode is switched on whenever it is off.
	if (!ifl&&idle)toggleSelectionMode();
	}

}


public void Start () {
if (Application.systemLanguage.ToString()=="Polish") lang=1;
// Base path for the upload URLs built in takeTexture and GetPreferences.
adp=Application.dataPath;

}

	
public void Main (){}

public void OnLevelWasLoaded(){

rotator_script=GameObject.Find("rotator").GetComponent<ObjectRotator>();
	if (Application.loadedLevel!=0){
		selectableObjects=new GameObject[0];
	// Each tag's objects are prepended, ending as wrapped, then graphic, then floorCovering.
	selectableObjects=GameObject.FindGameObjectsWithTag("floorCovering").Concat(selectableObjects).ToArray();
	selectableObjects=GameObject.FindGameObjectsWithTag("graphic").Concat(selectableObjects).ToArray();
	selectableObjects=GameObject.FindGameObjectsWithTag("wrapped").Concat(selectableObjects).ToArray();
	if (selectableObjects.Length>0) Debug.Log("selectableObjects"+selectableObjects[0].name);
		for (int i=0; i<selectableObjects.Length; i++)
			{	 
			 // Each object gets a new highlight component with this manager's shared settings and
			 // starts its own init.
			 selectableObjects[i].AddComponent<highlight>();
			highlight hscript=selectableObjects[i].GetComponent<highlight>();
			 hscript.enabled=false;
			 hscript.highlightColor=highlightColor;
			 hscript.highlightShader=highlightShader;
			 hscript.skin1=skin1;
			 hscript.selectionManager=this;
			 hscript.loadingTexture=loadingTexture;
			 hscript.floorpalette=floorpalette;
			 hscript.wallpalette=wallpalette;
			 hscript.lang=lang;
			 hscript.StartCoroutine(hscript.init());
			}
	// Edits queued in the previous level are dropped.
	Preferences=new List<string>();
	// Runs unless this is level 1 and no earlier load has reached this block.
	if (Application.loadedLevel!=1||iaf)
	{
		idle=true;
		i1=0;
	
		iaf=true;
		ifl=true;
			StartCoroutine(init());
		} }
}
}
