/*
 * Runs a stand-building editor on a work area: OnGUI draws the size dialog, tool palette, project
 * menu, messages and the parts list, and turns clicks into a selected tool held in sel_ind plus
 * sub-indices such as foot_ind and length_ind. OnMouseDown reads that selection to instantiate a
 * single snapped part under standContainer, or calls spawnPreset to lay out a preset read from an
 * XML resource. The parts list is kept in three index-aligned lists (internal names, display
 * labels, counts), which generateItemList must build before countItems, removeFromList or the list
 * panel index them. Start measures the area, builds lengthSeries and calls setArea, which rebuilds
 * heightSeries and areaBounds. The counter n holds the drawing stage, which Init, showMenu,
 * Update, OnMouseOver and OnMouseDown all read or change.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class drawStand : MonoBehaviour {
	
	/// <summary>
	/// Each of these three-entry label arrays holds one text per language, in the same language
	/// order as postNoteStart, which setLang indexes with lang_ind.
	/// </summary>
	private string[] area_depth = new string[]{"Area depth: ", "Område dybde: ", "Bereich Tiefe: "};
	private string[] area_height = new string[]{"Max. height: ","Max. højde: ", "Max. Höhe: "};
	private string[] area_width = new string[]{"Area width: ", "Område bredde: ", "Bereich Breite: "};
	/// <summary>
	/// Box in scene units, five times the area size in metres; setArea rebuilds it, moveStand keeps
	/// only feet lying fully inside it and hands it to the platform's translator as movingBounds.
	/// </summary>
	public Bounds areaBounds = new Bounds();
	private float areaDepthValue;
	private builtupAreaSetup areaScript;
	private float areaWidthValue;
	public GameObject banner;
	public float bannerMarginBottom = 0.04f;
	public float bannerMarginSide = 0.04f;
	public float bannerMarginTop = 0.04f;
	private string[] Close = new string[]{"Close", "Luk", "schließen"};
	private bool showMsg = false;
	private string showMsgText = "";
	/// <summary>
	/// Internal part names; entry i lines up with entry i of combinedItemNameList and
	/// itemCount_list, so all three must grow and shrink together.
	/// </summary>
	private List<string> combinedItemList;
	private List<string> combinedItemNameList;
	public GameObject connector;
	private List<int> connectorsInHeightSeries;
	private List<int> connectorsInLengthSeries;
	public Texture crossTexture;
	public GameObject heightcube;
	private GameObject cuboid;
	private bool customCursor = false;
	public Texture delKeyTexture;
	private bool depressedOnPrevFrame = false;
	private bool depressedOnThisFrame = false;
	private float depth;
	private float depthSliderValue;
	public Texture dragAreaTexture;
	private bool dragging = false;
	private drawWireframes draw;
	/// <summary>
	/// Clicks are clamped to these limits: OnMouseDown keeps snapped points 0.075 inside them, and
	/// OnMouseOver and pos2ListStetup keep rectangle corners within them.
	/// </summary>
	public Bounds drawingLimits = new Bounds();
	private int equip_ind = 0;
	public Texture equipSelectionTexture;
	public GameObject[] arcs;
	public GameObject[] extras;
	private int extras_ind = 0;
	private string[] extrasListNames = new string[]{"2733 - CIRCLE COUNTER with suitcase","4431 - Square Counter w/wood plate","4640 - Curved Counter w/wood plate","4647 - Expo Counter w/white plate","4521 - Basic Counter White, with bag","3301 - EXPO BROCHURE STAND A4 V","3304 Expo Brochure Stand with info","2526 News Paper Stand Trio"};
	private string[] extrasNames = new string[]{"705 Circle Counter","707 Square Counter","709 Curved Counter","711 Expo Counter","714 Basic Counter","800EXPO BROCHURE STAND","801 Expo Brochure Stand","826 New Paper Stand"};
	public Texture extrasSelectionTexture;
	private string[] extrasSelector = new string[]{"","","","","","","",""};
	public GameObject[] feet;
	private string feetOrientation = "none";
	public Texture feetSelectionTexture;
	private int foot_ind = 0;
	private string[][] footSelector = new string[][]{new string[]{"",""},new string[]{"",""},new string[]{"",""}};
	/// <summary>
	/// Snap step for placed parts; a hit at x = 0.52 gives 0.52 / 0.15 = 3.47, which rounds to 3
	/// and lands on 0.45.
	/// </summary>
	public float gridUnit = 0.15f;
	public Texture handTexture;
	private float height;
	private List<float> heightSeries;
	public TextAsset helpFile;
	private Vector2 helpScrollVector;
	public float hmax = 5f;
	private string[] holderSelector = new string[]{"","",""};
	private string infostring = "";
	private string infostring1 = "";
	private string infostring2 = "";
	private List<int> itemCount_list;
	public GameObject lamp;
	private int lang_ind = 0;
	private Vector3 leftBack = new Vector3(0f,0.027f,0f);
	private int length_ind = 1;
	public GameObject[] lengths;
	/// <summary>
	/// OnGUI's length toggles set length_ind 0 to 5 in this order, so index 5 is the 11 entry.
	/// </summary>
	private string[] lengthSelector = new string[]{"15","30","60","90","120","11"};
	private List<float> lengthSeries;
	public GameObject[] lHolders;
	private int listAreaHeight;
	private Vector2 listScrollVector = Vector2.zero;
	private Camera mainCamera;
	public Texture mainSelectionTexture;
	private Vector3 measurement;
	private bool measuring = false;
	private Vector2 menuScrollVector = Vector2.zero;
	public GameObject movePlatform;
	/// <summary>
	/// Drawing stage: OnMouseOver uses 0 for the first corner, 1 for the second corner and sets 2
	/// after it; showMenu sets 3, Init and countItems set 4, and Update's Escape handling only runs
	/// below 3.
	/// </summary>
	private int n;
	private string names_string = "";
	/// <summary>
	/// Counts frames with the right button held, clamped to 0..10 by Update.
	/// </summary>
	private int nd;
	private string numbers_string = "";
	private GameObject platform;
	/// <summary>
	/// Set by sortPoints to "inverted" when pos1 is not the lower corner on either axis.
	/// </summary>
	private string pointSequence = "primary";
	private Vector3 pos1 = Vector3.zero;
	private Vector3 pos2 = Vector3.zero;
	public string postNote = "Insert note\n";
	private List<string> postNoteStart;
	private List<int> postsInLengthSeries;
	private GUIContent[] prefabSelector;
	private bool previousdragging = false;
	public Texture printTexture;
	private string[] Restart = new string[]{"Restart", "Forfra", "Neustart"};
	private Vector3 rightFront = Vector3.zero;
	private string[] Save_Exit = new string[]{"Save & Exit", "Gem & Luk", "Speichern & schließen"};
	/// <summary>
	/// Current tool: 0 feet, 1 arc, 2 length, 4 the btnplacat tool, 7 extras, 8 ruler, 9 cut, 10
	/// panning, 11 arrow, 12 preset, 13 rotate, and -1 for none.
	/// </summary>
	private int sel_ind = -1;
	private int sel_setup = -1;
	public Texture separatorTexture;
	private string[] Setups_selection = new string[]{"Quick setup","Hurtig opstilling","schnelle Installation"};
	private string[] SetupsSelection = new string[]{"",""};
	public Texture setupsTexture;
	private bool showList = false;
	public GUISkin skin1;
	public GUISkin skin2;
	private GameObject standContainer;
	/// <summary>
	/// World point under the mouse at the camera's distance to pos2, refreshed by Update while n is
	/// 2.
	/// </summary>
	private Vector3 stwp = Vector3.zero;
	public Texture warningTexture;
	private float width;
	private float widthSliderValue;
	/// <summary>
	/// Candidate far-corner coordinates around pos1, rebuilt by pos2ListStetup.
	/// </summary>
	private List<float> xList;
	private List<float> z1List;
	private List<float> zList;
	/// <summary>
	/// Sent with the menuSelect broadcast as {sel_ind, foot_ind, length_ind, equip_ind, extras_ind,
	/// arc_ind}.
	/// </summary>
	public int[] lastSelection;
	public Texture toolsTexture;
	private int preset_ind = 0;
	public GameObject FileIO;
	private bool arrowBtn = false;
	private bool cutBtn = false;
	private bool ruleBtn = false;
	private bool projectBtn = false;
	private bool newdoc = false;
	private bool prefabBtn = false;
	private int arc_ind = 1;
	/// <summary>
	/// Seconds a message has been on screen, counted on repaint events and compared against
	/// showMsgTime.
	/// </summary>
	private float warningtime = 0f;
	private bool closeBtn = false;
	private bool onCloseYes = false;
	
	private string[] arcSelector = new string[]{"30","45"};
	/// <summary>
	/// Starts true, so the size dialog is the first thing shown and the palette stays hidden until
	/// valid sizes are accepted.
	/// </summary>
	private bool setsizes = true;
	
	private string newWidthStr = "5.0";
	
	private string newDepthStr = "5.0";
	
	private string newHmaxStr = "5.0";
	
	private bool showInstruction = false;
	
	private Vector2 instScrollVector = Vector2.zero;
	
	/// <summary>
	/// While true, OnGUI hides everything except the logo button and the parts list.
	/// </summary>
	private bool makingScreenshot = false;
	
	private float showMsgTime = 2f;
	
	private string showMsgStyle = "warning";
	
	private bool showMsgBottom;
	
	/// <summary>
	/// postNoteStart keeps the default first line of the note in each language so setLang can
	/// recognise an unedited heading and swap it.
	/// </summary>
	public drawStand(){
				postNote = "Insert note\n";
				string[] s = new string[]{"Insert note","Indsæt notat","Legen Sie beachten"};
				postNoteStart = new List<string>(s as System.Collections.IEnumerable);
		}
	
		
	/// <summary>
	/// Counts parts by name. For standContainer the counts restart at zero; for any other container
	/// they add onto the current counts. A child whose name is in combinedItemList adds one to its
	/// own entry; names containing "length" or "arc" add 4 screws_l and 4 nuts, and names
	/// containing "feet" add 4 screws_f. One length2 and one feet1 therefore give length2 1, feet1
	/// 1, screws_l 4, nuts 4 and screws_f 4.
	/// </summary>
	public void countItems( GameObject container ) {
		int total = combinedItemList.Count;
		if (container == standContainer){ 
			itemCount_list = new List<int>();
			for (int i = 0; i <  total; i++) {
				itemCount_list.Add(0);
			}
		}
		// The container's own Transform is in this array, so more than one entry means it has at
		// least one child, which moves the editor to stage 4.
		Component[] all = container.GetComponentsInChildren(typeof(Transform));
		if (all.Length>1){
			n=4;
		}
		foreach(Transform item in all){
			string cc_b = item.name;
			if (cc_b.Length>=4){
				int index_b = combinedItemList.IndexOf(cc_b);
				if (index_b >= 0){
					itemCount_list[index_b]++;
				}
				if (cc_b.IndexOf("length")>=0 || cc_b.IndexOf("arc")>=0){ // Hvis brættet er en længde, læg da 4 til skruer og møtrikker
					// screws_l, nuts and screws_f must already be in combinedItemList, since
					// IndexOf returns -1 otherwise and indexing with it throws.
					itemCount_list[combinedItemList.IndexOf("screws_l")] += 4;
					itemCount_list[combinedItemList.IndexOf("nuts")] += 4;
				}
				if (cc_b.IndexOf("feet")>=0){ // Hvis det er fødder, læg da 4 til skruer
					itemCount_list[combinedItemList.IndexOf("screws_f")] += 4;
				}
			}
		}
		// Counts are joined with blank lines, the same layout names_string uses, so both columns
		// line up row for row.
		numbers_string = "";
		for (int j = 0; j < total; j++) {
			int stat_b = itemCount_list[j];
			numbers_string += stat_b.ToString();
			if (j<total-1){
				numbers_string+="\n\n";
			}
		}
	}
	
	
	/// <summary>
	/// Marks every manipulate under the stand as registered and approved and every bannerScript as
	/// registered, the same state spawnPreset gives preset parts.
	/// </summary>
	public void disableColliders(){
		Component[] allmanipulators = standContainer.GetComponentsInChildren(typeof(manipulate));
		foreach(manipulate mref in allmanipulators){
			mref.registered = true;
			mref.approved = true;
		}

		Component[] allbanners = standContainer.GetComponentsInChildren(typeof(bannerScript));
		foreach(bannerScript bref in allbanners){
			bref.registered = true;
		}
	}
	
	/// <summary>
	/// Only waits for the end of the frame; OnMouseOver starts it by name once the second corner is
	/// clicked.
	/// </summary>
	public IEnumerator DrawHeight(){
		yield return new WaitForEndOfFrame();
	}
	
	
	/// <summary>
	/// Walks the upward-sorted list while the distance to val keeps shrinking and stops at the
	/// first entry that is no closer. For val 0.7 and lengthSeries [0.15, 0.6, 0.9, ...] the
	/// distances run 0.55, 0.1, 0.2, so the walk stops at 0.9 and returns 0.6. If the walk reaches
	/// the end, the last entry is returned. With a single entry that val does not equal, it returns
	/// 0.
	/// </summary>
	public float findClosest(float val, List<float> sortedList){
		int len = sortedList.Count;
		float diff = 0f;
		float ndiff = 0f;
		diff = Mathf.Abs(val-sortedList[0]); 
		int i;
		for(i=1; i<len; i++){
			ndiff = Mathf.Abs(val-sortedList[i]);
			if (ndiff>=diff){
				break;
			}
			diff = ndiff;
		}
		// An exact match with the first entry is returned directly.
		if (val==sortedList[0]){
			return val;
		} else {
			// After a break ndiff is not below diff, so this returns sortedList[i-1], the last
			// entry that was still getting closer.
			return (ndiff<diff)?0f:sortedList[i-1];
		}
	}
	
	/// <summary>
	/// Expects a list of two or more entries sorted upwards. With
	/// allowNegative a negative value gives the negated entry closest to its size.
	/// </summary>
	public float findClosestFromList(float val, List<float> sortedList, bool allowNegative){
		// A negative val is mirrored, looked up as a positive value and negated back, so -0.7
		// gives -0.6.
		if (val>=0f || !allowNegative){
			return findClosest(val, sortedList);
		} else {
			return -findClosestFromList(-val, sortedList, false);
		}
	}

	/// <summary>
	/// Rebuilds the part list from scratch and drops any entries added by updateItemList or
	/// updateExtrasList. Name and label adds interleave, but each list ends with 17 entries, and
	/// index i of one belongs with index i of the other by position, not by neighbouring lines.
	/// </summary>
	public void generateItemList() {
		names_string = "";
		combinedItemList = new List<string>();
		combinedItemNameList = new List<string>();
		combinedItemList.Add("feet1");
		combinedItemList.Add("feet2");
		combinedItemNameList.Add("Опора 60х15 см");
		combinedItemNameList.Add("Опора 80х20 см");
		combinedItemList.Add("length2");
		combinedItemNameList.Add("Куб соединительный");
		combinedItemNameList.Add("Секция 30 см");
		combinedItemList.Add("length3");
		combinedItemList.Add("length4");
		combinedItemList.Add("length5");
		combinedItemList.Add("length6");
		combinedItemNameList.Add("Секция 60 см");
		combinedItemNameList.Add("Секция 90 см");
		combinedItemNameList.Add("Секция 120 см");
		combinedItemList.Add("length1");
		combinedItemNameList.Add("Секция 11 см");
		combinedItemList.Add("arc1");
		combinedItemList.Add("arc2");
		combinedItemNameList.Add("Угловая 30 градусов уст. м.");
		combinedItemNameList.Add("Угловая 45 градусов уст. м.");
		combinedItemList.Add("arc1_1");
		combinedItemList.Add("arc2_1");
		combinedItemNameList.Add("Угловая 30 градусов");
		combinedItemNameList.Add("Угловая 45 градусов");
		combinedItemList.Add("rec1");
		combinedItemList.Add("rec2");
		combinedItemNameList.Add("Reception 90 см");
		combinedItemNameList.Add("Reception 136 см");
		combinedItemList.Add("screws_l");
		combinedItemList.Add("nuts");
		combinedItemNameList.Add("Болты для секций");
		combinedItemNameList.Add("Гайки");
		combinedItemList.Add("screws_f");
		combinedItemNameList.Add("Болты для опор");
		int clen = combinedItemList.Count;
		itemCount_list = new List<int>();
		// Twenty pixels per row, the row height the parts list panel draws with.
		listAreaHeight = 20*clen;
		for (int i = 0; i < clen; i++){
			itemCount_list.Add(0);
			// Each label gets a colon and a blank-line separator; OnGUI splits on the separator to
			// get the label for each index back.
			names_string += combinedItemNameList[i]+":";
			if (i<clen-1){
				names_string += "\n\n";
			}
		}
	}
	
	/// <summary>
	/// Returns the list object itself, so a caller holding it keeps the old list after
	/// generateItemList assigns a new one.
	/// </summary>
	public List<string> GetList() {
		return combinedItemNameList;
	}

	public List<int> GetListCount() {
		return itemCount_list;
	}

	/// <summary>
	/// Builds the allowed heights from 0.6 upwards in 0.3 steps, adding an offset for each
	/// completed block of seven steps, and stops at the first value above hmax. With hmax 5: step 7
	/// gives 2.7 + 0.015 = 2.715, step 13 gives 4.5 + 0.015 = 4.515, and step 14 gives 4.8 + 0.3 =
	/// 5.1, which ends the series at 4.515.
	/// </summary>
	public void heightSeriesInit(){
		heightSeries = new List<float>();
		string wseries = "hseries: ";
		float tmpw = 0f;
		for(int i = 0; i<1000; i++){
			// i/7 is integer division, so the Floor changes nothing; the first 13 steps add 0.015
			// per block and later steps add 0.15 per block.
			if (i<=12){
				tmpw = (i+2)*0.3f+Mathf.Floor((float)(i/7))*0.015f;
			} else {
				tmpw = (i+2)*0.3f+Mathf.Floor((float)(i/7))*0.15f;
			}
			
			if (tmpw>hmax){
				break;
			} else {
				heightSeries.Add(tmpw);
				wseries+="; "+tmpw.ToString("0.000");
			}
		}
	}


	/// <summary>
	/// Clears the stand but keeps the container object; Destroy runs at the end of the frame, so
	/// the children are detached first and countItems here counts an empty stand.
	/// </summary>
	public void Init() {
		foreach (Transform _child in standContainer.transform) {
			UnityEngine.Object.Destroy(_child.gameObject);
		}
		standContainer.transform.DetachChildren();

		// With n at 4 and sel_setup at -1, OnMouseDown places parts directly and OnMouseOver does
		// no rectangle drawing.
		sel_setup = -1;
		n = 4;
		draw.clear();
		infostring = "";
		infostring2 = "";
		generateItemList();
		countItems(standContainer);
	}
	

	public void Main() {
	}
	
	
	/// <summary>
	/// Runs while the ruler is on and tool 8 is still selected. Each frame it raycasts from the
	/// mouse, draws a line from the start hit and stores the difference divided by 5, the same
	/// scene-to-metre factor setArea applies, which OnGUI shows as a distance.
	/// </summary>
	public IEnumerator measure(Vector3 startHit){
		while (measuring && sel_ind == 8){
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition),out hit)){
				draw.drawLine(startHit, hit.point);
				measurement = (hit.point - startHit)/5f;
			}
			yield return new WaitForEndOfFrame();
		}
		// Ending the measurement also drops the ruler tool and clears the drawn line.
		sel_ind = -1;
		draw.clear();
	}
	
	
	/// <summary>
	/// Starts from the first collider's bounds whatever its name and then widens them with every
	/// collider named "model"; with no colliders the result is a zero box at the origin.
	/// </summary>
	public Bounds calculateBounds(){
		Bounds totalBounds = new Bounds(Vector3.zero, Vector3.zero);
		Collider[] colliders = standContainer.GetComponentsInChildren<Collider>();
		if (colliders.Length>=1){
			totalBounds = colliders[0].bounds;
		}
		foreach(Collider c in colliders){
			if (c.gameObject.name == "model"){
				totalBounds.Encapsulate(c.bounds);
			}
		}
		return totalBounds;
	}
	
	
	/// <summary>
	/// Collects the renderer bounds of children whose names start with "Foot" and lie fully inside
	/// areaBounds, then sizes a move platform to them; the platform is created at their centre only
	/// the first time and reused afterwards.
	/// </summary>
	public void moveStand(){
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		Component[] all = standContainer.GetComponentsInChildren(typeof(Transform));
		foreach(Transform eachchild in all){
			if (eachchild.name.Length>=4){
				if (eachchild.name.Substring(0, 4) == "Foot"){
					Debug.Log("R "+eachchild.name);
					Bounds rb = eachchild.gameObject.renderer.bounds;
					Vector3 min = rb.min;
					Vector3 max = rb.max;
					if (areaBounds.Contains(min) && areaBounds.Contains(max)){
						// b starts as a zero box at the origin, so the first accepted foot
						// replaces it rather than pulling the origin into the result.
						if (b.size.y<0.01f){
							b = rb;
						} else {
							b.Encapsulate(min);
							b.Encapsulate(max);
						}
					}
				}
			}
		}
		Quaternion orientation = Quaternion.Euler(0, 0,0);
		if (!platform){
			platform = (GameObject)Instantiate(movePlatform, b.center, orientation);
		}
		(platform.GetComponent(typeof(translator)) as translator).movingBounds = areaBounds;
		platform.transform.localScale = b.size;
		float x = b.size.x;
		float z = b.size.z;
		// Tiling the texture by the platform's x and z size keeps its pattern at the same scale
		// whatever the footprint.
		platform.renderer.material.SetTextureScale("_MainTex", new Vector2(x, z));
	}

	/// <summary>
	/// Each string must parse as a float between 1 and 20 inclusive; an empty string fails TryParse
	/// and so fails the check.
	/// </summary>
	private bool checkSize(string[] strs){
		bool result = true;
		foreach(string str in strs){
			float f = 0;
			if(float.TryParse(str, out f)){
				if(f<1 || f>20){
					result = false;
				}
			} else {
				result = false;
			}
		}
		return result;
	}

	public void OnGUI() {
		
		int boxwidth = Screen.width;
		int boxheight = Screen.height;
	
		GUI.skin = skin1;
		// The Print key and the menu entry both start the screenshot coroutine by its method name.
		if (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Print){
			StartCoroutine("makeScreenshot");
		}


		if (GUI.Button(new Rect(16, boxheight-34, 169, 24), "","logo")) {
			Application.OpenURL("http://www.dalvilia.com");
		}
	
		// makeScreenshot sets this flag so that a capture shows the scene without the palette,
		// menus or messages.
		if (!makingScreenshot){
			if (GUI.Button(new Rect(boxwidth-24, boxheight/2-49, 11, 98),"","zalritec")) {
				Application.OpenURL("http://www.zalritec.ru");
			}
			GUI.Box(new Rect(boxwidth-135, boxheight-56, 121, 47), "","help");
			// The instruction window takes the texture's size but is clamped to the screen less
			// margins, and a larger texture scrolls. Opening it turns Cameraorbit.mouseWheel off
			// and its close button turns it back on.
			if (showInstruction){
				float wdth = Mathf.Clamp(setupsTexture.width, 0, boxwidth-280);
				float hgt = Mathf.Clamp(setupsTexture.height, 0, boxheight-120);
				Rect rect = new Rect(boxwidth/2-wdth/2, boxheight/2-hgt/2, wdth+18, hgt+15);
				GUI.BeginGroup(rect);
					GUI.Box(new Rect(0, 0, wdth, 40), "", "instr_title");
						if (GUI.Button(new Rect(wdth - 34, 7, 27, 28), "", "btnclose")) {
							showInstruction = false;
							Cameraorbit.mouseWheel = true;
						}
					
					instScrollVector = GUI.BeginScrollView(new Rect(0, 40, wdth, hgt-25), instScrollVector, new Rect(0, 0, setupsTexture.width, setupsTexture.height));
					GUI.DrawTexture(new Rect(0, 0, setupsTexture.width, setupsTexture.height), setupsTexture);
					GUI.EndScrollView();
				GUI.EndGroup();
			}
			// The area label strip, the tool group and the part palette only appear once the size
			// dialog has been confirmed.
			if (!setsizes){
				GUI.Box(new Rect(Mathf.Floor((boxwidth - 385)/2), boxheight-33, 385, 23), "", "workbot");

				GUI.BeginGroup(new Rect(Mathf.Floor((boxwidth - 385)/2), boxheight-33, 385, 23));
					GUI.Label(new Rect(156,0,35,23), widthSliderValue.ToString("0.0")+"м", "worklabel");
					GUI.Label(new Rect(250,0,35,23), depthSliderValue.ToString("0.0")+"м", "worklabel");
					GUI.Label(new Rect(350,0,35,23), hmax.ToString("0.0")+"м", "worklabel");
	            GUI.EndGroup();

				GUI.BeginGroup(new Rect(77, 25, 56, 186));
				GUI.DrawTexture(new Rect(0,0, toolsTexture.width, toolsTexture.height+43), toolsTexture);
				// Each toggle shows as checked only while its own tool is active; it returns false
				// while its tool is active only when the user unchecks it, and then the tool is
				// dropped.
				if (GUI.Toggle(new Rect(7,7,42,43), sel_ind == 11, "", "btnarrow")){
					sel_ind = 11;
				} else if (sel_ind == 11) {
					sel_ind = -1;
				}
				if (GUI.Toggle(new Rect(7,50,42,43),sel_ind == 13, "", "btnrotate")) {
					sel_ind = 13;
				} else if (sel_ind == 13) {
					sel_ind = -1;
				}
				// The cut toggle keeps its own state, cleared whenever another tool holds sel_ind,
				// and comparing it before and after the toggle means only a click on it changes
				// sel_ind.
				if (sel_ind != 9){
					cutBtn = false;
				}

				bool cutChange = cutBtn;
				cutBtn = GUI.Toggle(new Rect(7,93,42,43), cutBtn, "", "btncut");
				if (cutBtn != cutChange){
					if (cutBtn){
						sel_ind = 9;
					} else {
						sel_ind = -1;
					}
				}
				if (GUI.Toggle(new Rect(7,136,42,43), sel_ind == 8, "", "btnrule")) {
					sel_ind = 8;
				} else if (sel_ind == 8) {
					sel_ind = -1;
				}
				GUI.EndGroup();
				// The palette is 617 pixels tall; the visible area is clamped to the screen height
				// less 80 and scrolls the rest.
				Rect vwRect = new Rect(15, 25, 76, Mathf.Clamp(617, 0, boxheight-80));
				menuScrollVector = GUI.BeginScrollView(vwRect, menuScrollVector, new Rect(0,0,56, 617));

				GUI.DrawTexture(new Rect(0,0,mainSelectionTexture.width, mainSelectionTexture.height),mainSelectionTexture);
				// Part toggles select a pair: sel_ind for the kind of part and a sub-index for its
				// size, for example btnl60 sets sel_ind 2 with length_ind 2.
				if (GUI.Toggle(new Rect(7,100,42,24), sel_ind == 2 && length_ind == 0, "", "btnl15")) {
					sel_ind = 2;
					length_ind = 0;
				}
				if (GUI.Toggle(new Rect(7,124,42,24), sel_ind == 2 && length_ind == 1, "", "btnl30")) {
					sel_ind = 2;
					length_ind = 1;
				}
				if (GUI.Toggle(new Rect(7,148,42,24), sel_ind == 2 && length_ind == 2, "", "btnl60")) {
					sel_ind = 2;
					length_ind = 2;
				}
				if (GUI.Toggle(new Rect(7,172,42,24), sel_ind == 2 && length_ind == 3, "", "btnl90")) {
					sel_ind = 2;
					length_ind = 3;
				}
				if (GUI.Toggle(new Rect(7,196,42,24), sel_ind == 2 && length_ind == 4, "", "btnl120")) {
					sel_ind = 2;
					length_ind = 4;
				}
				if (GUI.Toggle(new Rect(7,220,42,24), sel_ind == 2 && length_ind == 5, "", "btnl11")) {
					sel_ind = 2;
					length_ind = 5;
				}
				if (GUI.Toggle(new Rect(7, 262,42,24),sel_ind == 1 && arc_ind == 0, "", "btnl30g")) {
					sel_ind = 1;
					arc_ind = 0;
				}
				if (GUI.Toggle(new Rect(6, 286,42,24), sel_ind == 1 && arc_ind == 1, "", "btnl45g")) {
					sel_ind = 1;
					arc_ind = 1;
				}
				if (GUI.Toggle(new Rect(6,328,42,26), sel_ind == 0 && foot_ind == 0, "", "btnfeet1")) {
					sel_ind = 0;
					foot_ind = 0;
				}
				if (GUI.Toggle(new Rect(6,354,42,26), sel_ind == 0 && foot_ind == 1, "", "btnfeet2")) {
					sel_ind = 0;
					foot_ind = 1;
				}
				// The assignment stores the toggle state; while the preset window is open every
				// pass sets sel_ind to -1, so no placement tool stays active.
				if (prefabBtn = GUI.Toggle(new Rect(6, 413,42,43), prefabBtn, "", "btnelem")) {
					sel_ind = -1;
				}

				// sel_ind is already 4 on later passes, so the warning shows only when switching
				// into this tool.
				if (GUI.Toggle(new Rect(6, 493, 42, 43), sel_ind == 4, "", "btnplacat")) {
					if (sel_ind != 4){
						showCollisionMsg("Установка плаката возможна только в местах наличия двух\nгоризонтальных секций, расположенных друг над другом.\n Подробнее смотрите в инструкции.", true, 5f, "warning");
					}
					sel_ind = 4;
				}
				if (GUI.Toggle(new Rect(6, 561, 42, 24), sel_ind == 7 && extras_ind == 0, "", "btn90r")) {
					sel_ind = 7;
					extras_ind = 0;
				}
				if (GUI.Toggle(new Rect(6, 586, 42, 24), sel_ind == 7 && extras_ind == 1, "", "btn136")) {
					sel_ind = 7;
					extras_ind = 1;
				}
				
				GUI.EndScrollView();
				if (prefabBtn){
					Rect rect = new Rect(Mathf.Floor((boxwidth-438)/2), Mathf.Floor((boxheight-409)/2), 438, 409);
					GUI.Box(rect, "", "items");
					GUI.BeginGroup(rect);
					if (GUI.Button(new Rect(402, 7, 27, 28), "", "btnclose")) {
						prefabBtn = false;
					}
					// Screen order and preset_ind differ: the first button selects preset_ind 4,
					// which spawnPreset loads as preset5 with shiftVectors[4].
					if (GUI.Button(new Rect(21, 60, 131,160), "","btnitem5")) {
						sel_ind = 12;
						preset_ind = 4;
						prefabBtn = false;
					}
					if (GUI.Button(new Rect(156, 60, 130,159), "","btnitem2")) {
						sel_ind = 12;
						preset_ind = 1;
						prefabBtn = false;
					}
					if (GUI.Button(new Rect(290, 60, 130,144), "","btnitem3")) {
						sel_ind = 12;
						preset_ind = 2;
						prefabBtn = false;
					}
					if (GUI.Button(new Rect(21, 230, 130,145), "", "btnitem4")) {
						sel_ind = 12;
						preset_ind = 3;
						prefabBtn = false;
					}

					GUI.EndGroup();
				}
				// Any change to a control earlier in this pass clears the wireframe and broadcasts
				// the whole selection to every component under standContainer; the camera pans
				// only for tool 10.
				if (GUI.changed) {
					draw.clear();
					lastSelection = new int[]{sel_ind, foot_ind, length_ind, equip_ind, extras_ind, arc_ind};
					standContainer.BroadcastMessage("menuSelect", lastSelection, SendMessageOptions.DontRequireReceiver);
					dragCam dc = (mainCamera.GetComponent(typeof(dragCam)) as dragCam);
					dc.panning = (sel_ind==10);
				}
			}

			if (projectBtn = GUI.Toggle(new Rect(boxwidth-13-140, 15, 140, 40), projectBtn, "", "btnproject")) {
				Rect baseh = new Rect(boxwidth-13-140, 15, 140, 160+79);
				// Input.mousePosition counts y up from the bottom and GUI rects count down from
				// the top, so y is flipped; the menu closes as soon as the mouse leaves the button
				// and its list.
				if (baseh.Contains(new Vector2(Input.mousePosition.x, boxheight-Input.mousePosition.y))){
					GUI.BeginGroup(new Rect(boxwidth-13-140, 55, 140, 160+39));
					if (GUI.Button(new Rect(0, 0, 140, 33), "", "btnnew")) {
						newdoc = true;
						projectBtn = false;
					}
					if (GUI.Button(new Rect(0, 0+33, 140, 33), "", "btnopen")) {
						(FileIO.GetComponent(typeof(XmlReadWrite)) as XmlReadWrite).open();
						projectBtn = false;
						Cameraorbit.mouseWheel = false;
					}
					if (GUI.Button(new Rect(0, 0+66, 140, 33), "", "btnsave")) {
						(FileIO.GetComponent(typeof(XmlReadWrite)) as XmlReadWrite).save();
						projectBtn = false;
					}
					if (GUI.Button(new Rect(0, 0+99, 140, 33), "", "btnscreenshot")) {
						StartCoroutine("makeScreenshot");
						projectBtn = false;
					}
					if (GUI.Button(new Rect(0, 0+132, 140, 33), "", "btnpay")) {

						showList = true;
						projectBtn = false;
					}
					if (GUI.Button(new Rect(0, 0+165, 140, 34), "", "btninstr")) {
						projectBtn = false;
						showInstruction = true;
						Cameraorbit.mouseWheel = false;
					}
					GUI.EndGroup();
				} else {
					projectBtn = false;
				}
			}

			// Confirming destroys the whole container and creates an empty one instead of calling
			// Init, resets counts and stage, refills the size fields from the current values and
			// reopens the size dialog.
			if (newdoc){
				Rect rect = new Rect((boxwidth-460)/2, (boxheight-113)/2, 460, 113);
				GUI.Box(rect, "","newdoc");
				GUI.BeginGroup(rect);
				if (GUI.Button(new Rect(176, 57, 48, 28), "", "btnyes")) {
					Destroy(standContainer);
					standContainer = new GameObject();
					standContainer.name = "standContainer";
					sel_setup = -1;
					draw.clear();
					// Placement still works at stage 0 because OnMouseDown also accepts sel_setup
					// of -1.
					n = 0;
					sel_ind = -1;
					infostring = "";
					infostring2 = "";
					generateItemList();
					countItems(standContainer);
					showList = false;
					newHmaxStr = hmax.ToString();
					newWidthStr = widthSliderValue.ToString();
					newDepthStr = depthSliderValue.ToString();
					setsizes = true;
					newdoc = false;
				}
				if (GUI.Button(new Rect(233, 57, 48, 28), "", "btnno")) {
					newdoc = false;
				}
				GUI.EndGroup();
			}

			// On OK, width and depth are floored to multiples of 0.015 before setArea while hmax
			// is used as typed: 5.0 / 0.015 = 333.3, which floors to 333 and gives 4.995.
			if (setsizes){
				Rect rect = new Rect((boxwidth-435)/2, (boxheight-136)/2, 435, 136);
				GUI.Box(rect, "","workset");
				GUI.BeginGroup(rect);
				newWidthStr = GUI.TextField(new Rect(84f, 62f, 47f, 12f), newWidthStr, "worksetlabel");
				newDepthStr = GUI.TextField(new Rect(217f, 62f, 47f, 12f), newDepthStr, "worksetlabel");
				newHmaxStr = GUI.TextField(new Rect(354f, 62f, 47f, 12f), newHmaxStr, "worksetlabel");
				
				if (GUI.Button(new Rect(192, 100, 52, 28), "", "btnok")) {
					if (checkSize(new string[]{newWidthStr, newDepthStr, newHmaxStr})){
						widthSliderValue = (newWidthStr=="")?5f:Convert.ToSingle(newWidthStr);
						depthSliderValue = (newDepthStr=="")?5f:Convert.ToSingle(newDepthStr);
						hmax = (newHmaxStr=="")?5f:Convert.ToSingle(newHmaxStr);
						areaWidthValue = 0.015f*Mathf.Floor(widthSliderValue/0.015f);
						areaDepthValue = 0.015f*Mathf.Floor(depthSliderValue/0.015f);
						setArea(areaWidthValue, areaDepthValue, hmax);
						
						setsizes = false;
					} else {
						// Invalid input resets all three fields to 5.0 and shows a warning at the
						// bottom for five seconds.
						newWidthStr = newDepthStr = newHmaxStr = "5.0";
						showCollisionMsg("Размеры должны быть от 1 до 20", true, 5f, "warning");
					}
				}
				GUI.EndGroup();
			}
		
			if (showMsg && !closeBtn){
		
				// Flexible space on each side centres the box; the bottom variant has no closing
				// space and stops 40 pixels short of the screen edge, so the box sits at the
				// bottom.
				if (showMsgBottom){

					GUILayout.BeginArea (new Rect(0,0,Screen.width,Screen.height-40));
					GUILayout.FlexibleSpace ();
						GUILayout.BeginHorizontal();
							GUILayout.FlexibleSpace ();
							GUILayout.Box (showMsgText, (GUIStyle)showMsgStyle);
							GUILayout.FlexibleSpace ();
						GUILayout.EndHorizontal();
					GUILayout.EndArea ();

				} else {

					GUILayout.BeginArea (new Rect(0,0,Screen.width,Screen.height));
					GUILayout.FlexibleSpace ();
						GUILayout.BeginHorizontal();
							GUILayout.FlexibleSpace ();
							GUILayout.Box (showMsgText, (GUIStyle)showMsgStyle);
							GUILayout.FlexibleSpace ();
						GUILayout.EndHorizontal();
					GUILayout.FlexibleSpace ();
					GUILayout.EndArea ();

				}
		
				// OnGUI runs several times per frame, so the message timer advances on the repaint
				// alone.
				if (Event.current.type == EventType.Repaint){
					warningtime+=Time.deltaTime;
				}
				// showMsgTime comes from the latest showCollisionMsg call, so each message can set
				// how long it stays.
				if (warningtime>showMsgTime){
					showMsg = false;
					warningtime = 0f;
				}
			}
		
			// measurement is already divided by 5, so its magnitude is shown as metres.
			if (measuring){
				float m1 = -measurement.z;
				GUI.Box(new Rect((boxwidth - 400)/2, boxheight-70, 400, 30), "Дистанция: "+measurement.magnitude.ToString("0.00")+" м", "warning");
			}
		}

		// Only parts with a count above zero get a row, so row counts drawn rows while i walks
		// every part index.
		if (showList){
			GUI.BeginGroup(new Rect(boxwidth-294, boxheight-437, 294, 427));
			GUI.Box(new Rect(0, 0, 274, 427), "","countlist");

			if (GUI.Button(new Rect(237, 5, 27, 28), "", "btnclose")) {
				showList = false;
			}

			listScrollVector = GUI.BeginScrollView(new Rect(0, 44, 290, 383), listScrollVector, new Rect(0, 0, 274, listAreaHeight));

			// names_string splits back into the same order as combinedItemList.
			string[] names = names_string.Split(new string[]{"\n\n"}, System.StringSplitOptions.None);
			int row = 0;
			for( int i = 0; i < combinedItemList.Count; i++ ){
				if (itemCount_list[i]>0){
					GUI.Box(new Rect(2, row*20, 228, 20), names[i],"countlistlabels");

					GUI.Box(new Rect(230, row*20, 41, 20), itemCount_list[i].ToString(),"countlistlabels");
					row++;
				}
			}
			// The last row gives the overall size of calculateBounds divided by 5, in the order x,
			// z, y.
			Vector3 overalSize= calculateBounds().size/5f;
			GUI.Box(new Rect(2, row*20, 271, 20), "Общие габариты: "+overalSize.x.ToString("0.00")+"x"+overalSize.z.ToString("0.00")+"x"+overalSize.y.ToString("0.00"),"countlistlabels");

			GUI.EndScrollView();
			GUI.EndGroup();
		}
	}

	/// <summary>
	/// Hides the UI, waits for the frame to finish, requests the capture, then waits another frame
	/// before showing the saved-path message, so neither the UI nor the message is in the image;
	/// the timestamped name gives each capture a new file.
	/// </summary>
	private IEnumerator makeScreenshot(){
		makingScreenshot = true;
		yield return new WaitForEndOfFrame();
		string path = Application.dataPath+"/screenshots/screenshot"+DateTime.Now.ToString("dd-MM-yyyy_HH-mm-ss")+".png";
		Application.CaptureScreenshot(path);
		yield return new WaitForEndOfFrame();
		showCollisionMsg("Сохранено в папке\n"+path+"\nс программой DALVILIA PRIZMA", false, 5f, "screenshot");
		makingScreenshot = false;
	}
	
	/// <summary>
	/// Places a part or preset where the left click hits. It returns early while the right button
	/// is held or a GUI control is hot, so clicks on the interface place nothing.
	/// </summary>
	public void OnMouseDown(){
		if (Input.GetMouseButton(1)){
			return;
		}
		if (GUIUtility.hotControl != 0) {
			return;
		}
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition),out hit)){
			// Snap to the grid, then keep half a grid unit inside the limits: x 1.23 gives 1.23 /
			// 0.15 = 8.2, rounded to 8 for 1.2, and z -0.4 gives -2.67, rounded to -3 for -0.45.
			float setXtoGrid = gridUnit * Mathf.Round((hit.point.x)/gridUnit);
			float setZtoGrid = gridUnit * Mathf.Round((hit.point.z)/gridUnit);
			setXtoGrid = Mathf.Clamp(setXtoGrid, drawingLimits.min.x+0.075f, drawingLimits.max.x-0.075f);
			setZtoGrid = Mathf.Clamp(setZtoGrid, drawingLimits.min.z+0.075f, drawingLimits.max.z-0.075f);
			Vector3 pos = new Vector3(setXtoGrid, 0, setZtoGrid);
			if (n==4 || sel_setup==-1){
				// && binds tighter than ||, so this accepts tools 0, 1 and 2, or tool 7.
				if (sel_ind>=0 && sel_ind<=2 || sel_ind == 7){

					
					Quaternion orientation = Quaternion.Euler(new Vector3(0, 0, 0));
					// Feet of type 1 within 0.30 of the far z edge are turned 90 degrees, and the
					// other way when also near the far x edge.
					if (sel_ind==0){
						if (foot_ind==2){
							if (hit.point.z<=drawingLimits.min.z+0.30f){
								setXtoGrid = Mathf.Clamp(hit.point.x, drawingLimits.min.x+0.3f, drawingLimits.max.x-0.3f);
								orientation = Quaternion.Euler(new Vector3(90, 90, 0));
							}
							if (hit.point.z>=drawingLimits.max.z-0.30f){
								setXtoGrid = Mathf.Clamp(hit.point.x, drawingLimits.min.x+0.3f, drawingLimits.max.x-0.3f);
								orientation = Quaternion.Euler(new Vector3(90, 90, 0));
							}
						} else if (foot_ind==1){
							if (hit.point.z>=drawingLimits.max.z-0.30f){
								orientation = Quaternion.Euler(new Vector3(90, 90, 0));
								if (hit.point.x>=drawingLimits.max.x-0.30f){
									orientation = Quaternion.Euler(new Vector3(90, -90, 0));
								}
							}
						}
					}
					// The SortedList is keyed by tool number, so list[sel_ind] picks the prefab;
					// every array is indexed when it is built, so each sub-index must be valid for
					// its array.
					SortedList list = new SortedList();
					list.Add(0, feet[foot_ind]);
					list.Add(2, lengths[length_ind]);
					list.Add(1, arcs[arc_ind]);
					list.Add(7, extras[extras_ind]);
					GameObject lclone = (GameObject)Instantiate(
						(GameObject)list[sel_ind],
						pos, 
						orientation
						);
					// Removing "(Clone)" makes the name match combinedItemList entries and the
					// preset XML tag names.
					lclone.name = lclone.name.Replace("(Clone)", "");
					lclone.transform.parent = standContainer.transform;
					// A freshly placed part starts unregistered with its rotator visible, and is
					// initialised before being switched to ghost display.
					manipulate lmanipulate = (manipulate)lclone.GetComponentInChildren(typeof(manipulate));
					lmanipulate.showRotator = true;
					lmanipulate.registered = false;
					lclone.GetComponent<itemManager>().detectBorderCollision = true;
					lmanipulate.init();
					lmanipulate.ghost();
				}
			}
			// Presets are placed at the snapped point whatever the drawing stage.
			if (sel_ind==12){
				spawnPreset(pos);
			}
		}
	}

	/// <summary>
	/// Loads the XML for presets/preset(preset_ind+1) and, for each prefab name, instantiates one
	/// copy per element with that tag, then recounts the whole stand. Each element's first child
	/// holds "x;y;z" for position and its second child the Euler angles. Positions are moved by the
	/// preset's shift vector and then by the click: for preset_ind 1, a click at (0.45, 0, -0.3)
	/// and XML position 1;0;0.5 give (0.65, 0, 0.2).
	/// </summary>
	private void spawnPreset(Vector3 pos){
		Vector3[] shiftVectors = new Vector3[]{
			new Vector3(1.4f, 0f, 0.6f),//preset1
            new Vector3(0.8f, 0f, 0f),//preset2
            new Vector3(1.4f, 0f, 0.11f),//preset3
            new Vector3(1.4f, 0f, -1f),//preset4
            new Vector3(0.4f, 0f, -0.2f)//preset5
        };
		XmlDocument xmlDoc = new XmlDocument();
		string filname = "presets/preset";
		TextAsset fil = (TextAsset)Resources.Load(filname+(preset_ind+1));
		xmlDoc.LoadXml(fil.text);
		List<GameObject> spawnArray =  new List<GameObject>(); 
		// The prefab arrays go in the same order as in objectnames, so index i names and spawns
		// the same prefab.
		spawnArray.AddRange(feet); 
		spawnArray.AddRange(lengths);
		spawnArray.AddRange(arcs);
		spawnArray.AddRange(extras);

		List<string> objectnames = new List<string>();
		foreach(GameObject o in spawnArray) {
			objectnames.Add(o.name); 
		}
		XmlNodeList element; 
		for( int i = 0; i<objectnames.Count; i++){
			element = xmlDoc.GetElementsByTagName(objectnames[i]);
			if (element.Count!=0){
				foreach(XmlNode node in element){
					XmlNodeList children = node.ChildNodes;
					string[] posTS = children[0].InnerText.Split(';');
					Vector3 posToSet = new Vector3(UnityBuiltins.parseFloat(posTS[0]),UnityBuiltins.parseFloat(posTS[1]),UnityBuiltins.parseFloat(posTS[2]));
					string[] rotTS = children[1].InnerText.Split(';');
					Quaternion rotToSet = Quaternion.Euler(UnityBuiltins.parseFloat(rotTS[0]),UnityBuiltins.parseFloat(rotTS[1]),UnityBuiltins.parseFloat(rotTS[2]));
					GameObject itemObject = (GameObject)Instantiate(
						spawnArray[i], 
						posToSet-shiftVectors[preset_ind]+pos, 
						rotToSet
					);
					itemObject.name = itemObject.name.Replace("(Clone)", "");
					manipulate im = (manipulate)itemObject.GetComponentInChildren(typeof(manipulate));
					// Unlike single parts, preset parts arrive already registered and approved, so
					// they are not shown as ghosts.
					im.registered = true;
					im.approved = true;
					itemObject.transform.parent = standContainer.transform;
					itemObject.GetComponent<itemManager>().detectBorderCollision = true;
					im.init();
				}
			}
		}
		countItems(standContainer);
	}
	
	/// <summary>
	/// Draws the stand rectangle when sel_setup is set: at stage 0 a left release fixes the snapped
	/// first corner, and at stage 1 the second corner follows the mouse, snapped to lengthSeries
	/// distances from it. A release on a corner inside the limits moves to stage 2.
	/// </summary>
	public void OnMouseOver(){
		if (n<=1 && enabled && sel_setup!=-1){
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition),out hit)){
	
				// GetMouseButtonUp is true only in the frame the button is released.
				if (Input.GetMouseButtonUp(0) && n==0){
					float ptx = Mathf.Clamp(hit.point.x, drawingLimits.min.x, drawingLimits.max.x);
					float ptz = Mathf.Clamp(hit.point.z,drawingLimits.min.z, drawingLimits.max.z);
					pos1 = new Vector3(gridUnit * Mathf.Round((ptx)/gridUnit), 0.0f, gridUnit * Mathf.Round((ptz)/gridUnit));
					pos2ListStetup();
					
					n = 1;
				} else if (n == 1){
					float iie = 0f;
					float jje = 0f;
					width = findClosestFromList(hit.point.x-pos1.x, lengthSeries,true);
					depth = findClosestFromList(hit.point.z-pos1.z, lengthSeries,true);
					
					// If both sides would be the minimum 0.15, depth is raised to lengthSeries[1],
					// 0.6, so the box never collapses to a single post.
					if ((Mathf.Abs(width)<0.15f+0.001f) && (Mathf.Abs(depth)<0.15f+0.001f)){
						depth = lengthSeries[1];
					}
					
					// The box is only drawn and accepted while the far corner lies inside
					// drawingLimits; outside them nothing changes.
					iie = pos1.x+width;
					if (iie>=drawingLimits.min.x){
						if (iie<=drawingLimits.max.x){
							jje = pos1.z+depth;
							if (jje>=drawingLimits.min.z){
								if (jje<=drawingLimits.max.z){
					
									infostring="width: "+Mathf.Abs(width).ToString("0.000")+"\ndepth: "+Mathf.Abs(depth).ToString("0.000");
									pos2 = new Vector3(iie, 0.05f, jje);
									sortPoints();
									
									draw.drawBox(leftBack, new Vector3(rightFront.x, pos2.y, rightFront.z), new Vector3(width, depth, 0.15f));
									if (Input.GetMouseButtonUp(0)){
										n=2;
										infostring1 = infostring+"\nheight: ";
										StartCoroutine("DrawHeight");
			        	        	}
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Lists every coordinate at a lengthSeries distance from pos1 that stays within the limits.
	/// The first loop walks the series from largest to smallest and subtracts, the second adds in
	/// rising order, so each list comes out ascending. With pos1.x 0, limits -1..1 and series 0.15,
	/// 0.6, 0.9, 1.2, ..., xList is -0.9, -0.6, -0.15, 0.15, 0.6, 0.9.
	/// </summary>
	public void pos2ListStetup (){
		xList = new List<float>();
		zList = new List<float>();
		z1List = new List<float>();
		int llen = lengthSeries.Count;
	
		float wtmp = 0f;
		float ltmp = 0f;
		string xlist = "xlist: ";
		string zlist = "zlist: ";
		string z1list = "z1list: ";
		
		for(int i = 0; i<llen; i++){
			wtmp = pos1.x-lengthSeries[llen-i-1];
			ltmp = pos1.z-lengthSeries[llen-i-1];
			if (wtmp >= drawingLimits.min.x){
				xList.Add(wtmp);
				xlist+="; "+wtmp.ToString("0.000");
			}
			if (ltmp >= drawingLimits.min.z){
				zList.Add(ltmp);
				zlist+="; "+ltmp.ToString("0.000");
				// z1List leaves out the two points at the smallest distance, i == llen-1 here and
				// i == 0 below.
				if (i!=llen-1){
					z1List.Add(ltmp);
					z1list+="; "+ltmp.ToString("0.000");
				}
			}
		}
		for(int i = 0; i<llen; i++){
			wtmp = pos1.x+lengthSeries[i];
			ltmp = pos1.z+lengthSeries[i];
			if (wtmp <= drawingLimits.max.x){
				xList.Add(wtmp);
				xlist+="; "+wtmp.ToString("0.000");
			}
			if (ltmp <= drawingLimits.max.z){
				zList.Add(ltmp);
				zlist+="; "+ltmp.ToString("0.000");
				if (i!=0){
					z1List.Add(ltmp);
					z1list+="; "+ltmp.ToString("0.000");
				}
			}
		}
		Debug.Log(xlist);
		Debug.Log("pos1"+pos1.x.ToString("0.000")+"; "+pos1.z.ToString("0.000"));
		Debug.Log(zlist);
		Debug.Log(z1list);
	}

	/// <summary>
	/// Widens a box around every foot renderer and passes its corners to the area script; the box
	/// starts at zero size at the origin, so the origin is always inside it.
	/// </summary>
	public void recalculateBounds(){
		Bounds b = new Bounds();
		Component[] all = standContainer.GetComponentsInChildren(typeof(Transform));
		foreach(Transform eachchild in all){
			if (eachchild.name.Length>=4){
				if (eachchild.name.Substring(0, 4) == "Foot"){
					Bounds rb = eachchild.gameObject.renderer.bounds;
					b.Encapsulate(rb.min);
					b.Encapsulate(rb.max);
				}
			}
		}
		areaScript.encapsulatePoints(b.min,b.max);
	}
	
	
	/// <summary>
	/// Undoes countItems for the named parts: each known name drops its own count and the matching
	/// 4 screws and nuts or 4 foot screws, then numbers_string is rebuilt. Each name must have at
	/// least four characters, and any entries it looks up (screws, nuts, banner clips) must exist,
	/// as IndexOf -1 would throw.
	/// </summary>
	public void removeFromList( string[] itemNames ) {
		int total = combinedItemList.Count;
		foreach(string iname in itemNames){
			int io = combinedItemList.IndexOf(iname);
			if (io >= 0){
				Debug.Log("iname111 "+iname+" io = "+io);
				itemCount_list[io]--;
				// Removing a foot shrinks the area bounds to the remaining feet when an area
				// script is present.
				if (iname.Substring(0, 4) == "Foot"){
					if (areaScript != null){
						recalculateBounds();
					}
				}
				if (iname.Substring(0, 4) == "bann"){
					char[] xseparator = new char[]{'x'};
					float wid = UnityBuiltins.parseFloat(iname.Substring(7).Split(xseparator)[0]);
                    // The text from the eighth character up to 'x' is read as a width, and one
                    // clip per 0.25 plus one is removed at top and bottom; a width of 1.5 gives 1
                    // + 6 = 7 clips each.
                    int cp = 1 + 1*Mathf.RoundToInt(wid / 0.25f);
					int positionTop = combinedItemList.IndexOf("bannerclip_top");
					int positionBottom = combinedItemList.IndexOf("bannerclip_bottom");
					itemCount_list[positionTop] -= cp;
					itemCount_list[positionBottom] -= cp;
				}
				if (iname.IndexOf("length")>=0 || iname.IndexOf("arc")>=0){
					itemCount_list[combinedItemList.IndexOf("screws_l")] -= 4;
					itemCount_list[combinedItemList.IndexOf("nuts")] -= 4;
				}
				if (iname.IndexOf("feet")>=0){
					itemCount_list[combinedItemList.IndexOf("screws_f")] -= 4;
				}
			}
		}
		numbers_string = "";
		for(int i = 0; i < total; i++) {
			int statement = itemCount_list[i];
			numbers_string += statement.ToString();
			if (i<total-1){
				numbers_string+="\n\n";
			}
		}
	}

	/// <summary>
	/// Writes the area size into the area script as (width, height, depth) before setScale, then
	/// stores the values and rebuilds heightSeries for the new maximum. areaBounds uses five scene
	/// units per metre, is centred at half height and gets 2 extra units of height: 4.995 by 4.995
	/// by 5 gives centre (0, 12.5, 0) and size (24.975, 27, 24.975).
	/// </summary>
	public void setArea(float wd, float dp, float hx){
		areaScript.currentBounds.size = new Vector3(wd, hx, dp);
		 		areaScript.setScale();
		 		widthSliderValue = wd;
		 		depthSliderValue = dp;
		 		hmax = hx;
				heightSeriesInit();
				
                areaBounds = new Bounds(new Vector3(0f, 5f*(hmax/2f), 0f), new Vector3(wd*5f, hmax*5f+2f, dp*5f));
	}

	/// <summary>
	/// Only a note whose first line is still one of the default headings is changed: that line is
	/// swapped for the heading of language ind and the rest, from the line break on, is kept; a
	/// note with no line break is left alone.
	/// </summary>
	public void setLang(int ind){
		lang_ind = ind;
		int brk = postNote.IndexOf("\n");
		if (brk==-1){
			Debug.Log("return");
			return;
		}
		string firstLine = postNote.Substring(0, brk);

		Debug.Log(firstLine);
		if (postNoteStart.Contains(firstLine)){
			postNote = postNoteStart[ind]+(postNote.Substring(brk));
		}
	}

    /// <summary>
    /// Only stores the message; OnGUI draws it and hides it once warningtime passes time seconds.
    /// </summary>
    public void showCollisionMsg(string collisiontype, bool bottom = false, float time = 2f, string style = "warning"){
    	showMsg = true;
    	showMsgBottom = bottom;
    	showMsgText = collisiontype;
    	showMsgTime = time;
    	showMsgStyle = style;
    }
	
	/// <summary>
	/// Stage 3 is outside Update's Escape reset (n &lt; 3) and OnMouseOver's drawing (n &lt;= 1).
	/// </summary>
	public void showMenu(){
		n = 3;
	}

	/// <summary>
	/// Orders the two corners per axis so leftBack holds the smaller x and z and rightFront the
	/// larger; leftBack.y keeps its initial 0.027.
	/// </summary>
	public void sortPoints(){
		pointSequence = "primary";
		if (pos1.x < pos2.x){
			leftBack.x = pos1.x;
			rightFront.x = pos2.x;
		} else {
			leftBack.x = pos2.x;
			rightFront.x = pos1.x;
			pointSequence = "inverted";
		}
		if (pos1.z < pos2.z){
			leftBack.z = pos1.z;
			rightFront.z = pos2.z;
		} else {
			leftBack.z = pos2.z;
			rightFront.z = pos1.z;
			pointSequence = "inverted";
		}
	}

	
	/// <summary>
	/// Set-up order matters: the camera, wireframe drawer and area script are looked up first,
	/// generateItemList runs before countItems indexes the lists, and setArea runs before the
	/// length series is filled.
	/// </summary>
	public void Start() {
		prefabSelector = new GUIContent[13];
		for (int x = 0; x < prefabSelector.Length; x++) {
           	prefabSelector[x] = new GUIContent(""); 
	    }

		// The first Camera FindObjectOfType returns is treated as the main camera; raycasts,
		// drawing and panning all go through it.
		mainCamera = (Camera)UnityEngine.Object.FindObjectOfType(typeof(Camera));
		draw = (drawWireframes)mainCamera.GetComponent(typeof(drawWireframes));
		areaScript = (builtupAreaSetup)gameObject.GetComponent(typeof(builtupAreaSetup));
		widthSliderValue = areaScript.currentBounds.size.x;
		areaWidthValue = widthSliderValue;
		depthSliderValue = areaScript.currentBounds.size.z;
		areaDepthValue = depthSliderValue;
		Debug.Log("depthSliderValue"+depthSliderValue);
		generateItemList();
		
		standContainer = new GameObject();
		standContainer.name = "standContainer";
		
		countItems(standContainer);
		
		heightSeries = new List<float>();
		connectorsInHeightSeries = new List<int>();
		lengthSeries = new List<float>();
		connectorsInLengthSeries = new List<int>();
		postsInLengthSeries = new List<int>();
		
		setArea(areaWidthValue, areaDepthValue, hmax);

		string wseries = "wseries: ";
		string csw = "cisSeries: ";
		// lengthSeries starts at 0.15 and then runs from 0.6 in 0.3 steps;
		// connectorsInLengthSeries and postsInLengthSeries are filled in step with it.
		lengthSeries.Add(0.15f);
		connectorsInLengthSeries.Add(0);
		postsInLengthSeries.Add(0);
		float tmp = 0.3f;
		int cc = 0;
		int cp = 0;
		for(int i = 0; i<1000; i++){
			tmp += 0.3f;
			// Every seventh step adds 0.015 and one connector; every fourteenth step also adds
			// 0.135, trading that connector for a post. Step 7 gives 2.715 with one connector, and
			// step 14 gives 4.965 with one connector and one post.
			if (i%7 == 0 && i>0){
				tmp += 0.015f;
				cc++;
			}
			if (i%14 == 0 && i>0){
				tmp+=0.135f;
				cc--;
				cp++;
			}
			
			wseries+="; "+tmp.ToString("0.000");
			csw+="; "+cc.ToString();
			lengthSeries.Add(tmp);
			connectorsInLengthSeries.Add(cc);
			postsInLengthSeries.Add(cp);
			// The series ends with the first value above 20, so it always covers the largest size
			// checkSize allows.
			if (tmp>20f){
				break;
			}
		}
		postNote = "Insert note\n";
	}
	
	/// <summary>
	/// Tracks how long the right button is held, handles Escape during rectangle drawing, keeps
	/// stwp current at stage 2 and runs the ruler.
	/// </summary>
	public void Update() {
		if (Input.GetMouseButton(1)){
			nd++;
		} else {
			nd--;
		}
		nd = Mathf.Clamp(nd,0,10);
		// Escape below stage 3 clears the drawn box and restarts rectangle drawing from the first
		// corner.
		if (n<3){
			if (Input.GetKeyDown(KeyCode.Escape)){
				draw.clear();
				n=0;
				infostring = "";
			}
		}
		if (n==2){
			float vzd = Vector3.Distance(mainCamera.transform.position, pos2);
			stwp = (mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, vzd)));
		}
		if (sel_ind==8){
			if (Input.GetMouseButtonDown(0)){
				// With the ruler, one click starts a measurement at the hit point and the next
				// ends it, which stops the measure coroutine's loop.
				if (measuring){
					measuring = false;
				} else {
					measuring = true;
					Debug.Log("mes1");
					RaycastHit hit = new RaycastHit();
					if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition),out hit)){
						Debug.Log("mes2");
						StartCoroutine("measure", hit.point);
						
					}
				}
				
			}
		}
		// Switching to another tool stops any running measurement.
		if (sel_ind!=8){
			measuring = false;
		}
	}

	/// <summary>
	/// Adds an extras entry to all three lists only once per name, and appends its label to
	/// names_string with the separator so split indices keep matching list indices.
	/// </summary>
	public void updateExtrasList( int indx ) {
		string newName = extrasNames[indx];
		if (!combinedItemList.Contains(newName)){
			combinedItemList.Add(newName);
			combinedItemNameList.Add(extrasListNames[indx]);
			itemCount_list.Add(0);
			
			listAreaHeight+=12;
			names_string += "\n\n"+extrasListNames[indx]+":";
		}
	}

	/// <summary>
	/// Adds a part with its label in metres to all three lists unless the name is already there,
	/// and extends names_string and the scroll height by one row.
	/// </summary>
	public void updateItemList( string newName, string newListName ) {
		if (!combinedItemList.Contains(newName)){
			combinedItemList.Add(newName);
			combinedItemNameList.Add(newListName+" м");
			itemCount_list.Add(0);
			listAreaHeight+=20;
			names_string += "\n\n"+newListName+" м:";
		}
	}

}
