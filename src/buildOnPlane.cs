/*
 * Shows a bottom toolbar of prefab buttons, length choices and a delete toggle, and places the
 * selected prefab at a grid-snapped point when the right mouse button is clicked over this object.
 * addItem and removeItem keep a list of placed objects and per-index counts in item_list. Both
 * rebuild numbers_string, which the screen-right box shows beside names_string. Start must fill
 * the GUI contents, counts and labels before OnGUI draws them. Selection changes also turn dragCam
 * on or off.
 */
using UnityEngine;

[System.Serializable] 

public class buildOnPlane : MonoBehaviour {

	public GameObject[] prefabs;
	GUIContent[] prefabSelector;
	GUIContent[] lengthSelector;
	public Camera mainCamera;
	 int np;
	 /// <summary>
	 /// One count per prefab index. Compound indices from 12 to 18 have no slot of their own and
	 /// raise several counts instead.
	 /// </summary>
	 int[] item_list;
	 string[] item_names;
	System.Collections.Generic.List<GameObject> items; 
	
	Vector2 scrollViewVector= Vector2.zero;
	public Texture[] itemsGuiTextures; 
	
	/// <summary>
	/// sel_ind is the prefab index to place, and sel_ind_main is the toolbar button. Button 4 maps
	/// to 5 plus the length choice.
	/// </summary>
	public int sel_ind = -1;
	int sel_ind_main = -1;
	bool displayLib = true;
	
	string numbers_string = string.Empty;
	string names_string = string.Empty;
	/// <summary>
	/// The default of 6 maps button 4 to prefab 11, which is 5 plus 6.
	/// </summary>
	int len_ind = 6;
	public float gridUnit = 0.15f;
	public GUISkin skin1;
	Vector3 pos = Vector3.zero;
	Quaternion rot_up = Quaternion.identity;
	
	public bool deletionMode;
	public Texture delKeyTexture;
	dragCam dragCamera;
	RaycastHit hit ;
	
	bool collisionError;
	public Texture warningTexture;
	public Texture bTex;
	
	/// <summary>
	/// Walks the placed items by the first letter of their names. While one of the first three
	/// buttons is selected, F and L items, and C items above height 0.11, are skipped.
	/// </summary>
	public void activateConnectors(){
				foreach(GameObject go in items){
						string s = go.name.Substring(0,1);
						itemManager im = go.GetComponent(typeof(itemManager)) as itemManager;
						Debug.Log("Sub " + s + " "  + sel_ind_main);
						if (sel_ind_main < 3){
								if (s == "F" || s == "L"){
									continue;
								}
								if (s == "C"){
										if (!(go.transform.position.y <= 0.11f))
											continue;
								}
						}
				}
				
			
	}
	
	public void addItem(GameObject it, int it_ind){
		items.Add(it);
		Debug.Log("added");
		if (it_ind < 12)
			item_list [it_ind]++;
		else{
				// Each compound index adds one to slot 5 and two to slots 8 to 11 in pairs. For
				// example, 13 raises 8 and 9, and 16 raises 10 twice.
				switch (it_ind){
					case 12: 
						item_list[5]++;
						item_list[8]+=2;
						break;
					case 13: 
						item_list[5]++;
						item_list[8]++;
						item_list[9]++;
						break;
					case 14: 
						item_list[5]++;
						item_list[9]+=2;
						break;
					case 15: 
						item_list[5]++;
						item_list[9]++;
						item_list[10]++;
						break;
					case 16: 
						item_list[5]++;
						item_list[10]+=2;
						break;
					case 17: 
						item_list[5]++;
						item_list[10]++;
						item_list[11]++;
						break;
					case 18: 
						item_list[5]++;
						item_list[11]+=2;
						break;
				}
		}
		
		// Rebuilds the count column with exactly 12 lines to match the 12 rows of names_string
		// (items 0 to 4 and 6 to 12).
		numbers_string = string.Empty;	
		for (int i=0; i<12; i++){
			numbers_string += item_list[i < 5 ? i : i + 1].ToString();
			if (i < 11)
				numbers_string += "\n";
		}	
		
	}
	
	public void collErrorMsg(bool val){
		collisionError = val;
	}
	public void deactivateConnectors(){
				foreach(GameObject go in items){
						itemManager im = go.GetComponent(typeof(itemManager)) as itemManager;
				}
	}

	void Main () {
	
	}

	void OnGUI() {
		
		int sh = Screen.height;
		int sw = Screen.width;
		GUI.skin = skin1;
		// Names and counts sit in two boxes side by side, 36 and 30 pixels wide, at the right edge
		// of the screen.
		GUI.Box(new Rect(sw-66,80,36,80*2+42), names_string);
		GUI.Box(new Rect(sw-30,80,30,80*2+42), numbers_string);
		
		if (collisionError){
			UnityEngine.GUI.Box(new Rect( sw/2-100 , sh/2-47 ,200 ,94 ), 
											new GUIContent("Elements can not intersect", warningTexture), "box2"
											);		
		}
		
		
		if (displayLib){
			// The strip is 80 pixels per prefab plus one, but never wider than the screen.
			Rect scrollViewRect = new Rect(0,sh-66, Mathf.Clamp(80*(np+1),0,sw),66);
			int previousSelection = sel_ind_main;
			scrollViewVector = GUI.BeginScrollView (scrollViewRect, scrollViewVector, new Rect(0, 0, 764, 50));
				sel_ind_main = GUI.SelectionGrid (new Rect(0,0,400,50), sel_ind_main, prefabSelector, 5);
				// Escape clears both selections and gives control back to the dragging camera.
				if (Input.GetKeyDown(KeyCode.Escape)){
					sel_ind = -1;
					sel_ind_main = -1;
					deactivateConnectors();
					dragCamera.enabled = true;
				}
				string customStyle2 = "button";
				if (deletionMode)
					customStyle2 = "btn3";
				// Toggles deletion mode, clears the button selection and keeps the camera from
				// dragging.
				if (GUI.Button(new Rect(692,0,80,50),new GUIContent("Del  ",delKeyTexture), customStyle2)){
					deletionMode = !deletionMode;
					deactivateConnectors();
					dragCamera.enabled = false;
					sel_ind_main = -1;
				}
				if (GUI.changed) {
					// Reselecting the same button unselects it. Any other choice leaves deletion
					// mode and stops camera dragging.
					if (sel_ind_main == previousSelection){
						sel_ind_main = -1;
						deactivateConnectors();
						dragCamera.enabled = true;
						
					}
					else{
						deletionMode = false;
						activateConnectors();
						dragCamera.enabled = false;
					}
					sel_ind = sel_ind_main;
				}
			
				// Seven columns over 14 entries give two rows. The value is read each frame, so
				// button 4 always follows the current length.
				len_ind = GUI.SelectionGrid (new Rect(404,0,280,50), len_ind, lengthSelector, 7, "btn2");
				if (sel_ind_main == 4){
					sel_ind = 5 + len_ind;
				}
				
			GUI.EndScrollView();
			if (sel_ind_main != -1)
				GUI.DrawTexture(new Rect (Input.mousePosition.x,sh-Input.mousePosition.y,80,60),itemsGuiTextures[sel_ind_main]);
		}
	}
	

	void OnMouseOver () {
		if (Input.GetMouseButtonDown(1)){
			// Right-click placement is only for prefab indices 0 to 2.
			if (sel_ind < 3 && sel_ind > -1){
				if(Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out hit)){
					
					// Snaps to the nearest grid multiple on the ground plane. With gridUnit 0.15,
					// x 0.4 gives 0.4/0.15 ≈ 2.67, which rounds to 3, so x becomes 0.45; y is
					// forced to 0.
					pos = new Vector3(gridUnit*Mathf.Round(hit.point.x/gridUnit),0,gridUnit*Mathf.Round(hit.point.z/gridUnit));
					
					Quaternion rot = Quaternion.identity;
					Vector3 euler = rot.eulerAngles;
					// Lays the prefab over with a 90 degree turn about x.
					euler.x += 90;
					rot.eulerAngles = euler;
					GameObject it = Instantiate(prefabs[sel_ind],pos,rot) as GameObject;
					addItem(it, sel_ind);
					
				}
					
			}
		}
			
	}
	
	void removeItem(GameObject it,int it_ind){ 
		
		var name_pref  = it.name.Substring(0,3);
		int pos = items.IndexOf(it);
		items.RemoveAt(pos);
		Destroy(it);
		
		Debug.Log("removed");
		if (it_ind < 12)
			item_list[it_ind]--;
		else{
			// A compound part lowers the counts that addItem raised: 5 and two among 8 to 11.
			item_list[5]--;
			// The two halved offsets name the same slots as addItem. For 12 both give 8, so slot 8
			// drops by 2; 13 gives 8 and 9; 18 gives 11 twice.
			item_list[8 + (it_ind-12)/2]--;
			item_list[8 + (it_ind-11)/2]--;
		}
		
		numbers_string = string.Empty;	
		// The same 12 lines as addItem writes.
		for (int i=0; i<12; i++){
			numbers_string += item_list[i < 5 ? i : i + 1] + (i < 11 ? "\n" : "");
		}	
	}
	
	void Start(){
		
		// Uses the first Camera object found and expects a dragCam on it.
		mainCamera = (Camera) FindObjectOfType(typeof(Camera));
		np = prefabs.Length;
		item_list = new int[np];
		item_names = new string[(np)];
		items = new System.Collections.Generic.List<GameObject>(); 
		prefabSelector = new GUIContent[5];
		lengthSelector = new GUIContent[14];
		dragCamera =  mainCamera.GetComponent(typeof (dragCam)) as dragCam;
			// Buttons 0 to 3 are labelled with the first three letters of prefabs 0 to 3.
			for(int i=0; i<4; i++){
				prefabSelector[i] = new GUIContent(prefabs[i].name.Substring(0,3),itemsGuiTextures[i]);
				item_list[i] = 0;
				item_names[i] = prefabs[i].name.Substring(0,3);
				names_string += item_names[i] + ":\n";
				numbers_string += item_list[i].ToString() + "\n";
				
			}
			// Button 4 stands for the length-based prefabs, and its count row is labelled "con".
			prefabSelector[4] = new GUIContent("Len",itemsGuiTextures[4]);
			item_list[4] = 0;
			item_names[4] = "con";
			names_string += item_names[4] + ":\n";
			numbers_string += item_list[4].ToString() + "\n";
			
			// The first row reads 30.0 to 210.0 in steps of 30, and the second 241.5 to 421.5,
			// each 1.5 above a multiple of 30.
			for(int i=0; i<14; i++){
				string na = string.Empty;
				if (i <7)
					na= (30*(i+1)).ToString(".0");
				else
					na= (1.5f + 30*(i+1)).ToString(".0");
				lengthSelector[i] = new GUIContent(na);
			}
			
			// Slot 5 is skipped here. The last row, for 12, ends without a newline, just as in
			// addItem.
			for(int i=6; i<13; i++){
				item_list[i] = 0;
				item_names[i] = prefabs[i].name.Substring(0,3);
				names_string += item_names[i] + ":";
				if (i < 12)
					names_string += "\n";
				numbers_string += item_list[i].ToString() ;
				if (i < 12)
					numbers_string += "\n";
			}
		
		
	}
	
	
	void Update(){
	
	}
}
