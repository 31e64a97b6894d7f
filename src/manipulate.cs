/*
 * Controls one part of an item. It swaps whole material sets to show ghost, delete, selected,
 * out-of-bounds and normal states, and follows the active tool passed in through menuSelect. On
 * click it registers a new item, deletes an item together with its banners, or spawns a holder
 * onto a frame. A new copy needs init and then ghost: init finds the drawStand and the camera and
 * starts approve, which allows clicks after 1.5 s. An unregistered ghost is destroyed when the
 * pointer leaves it, after 2 s as a ghost, or when it touches another model. The static
 * selectionList is shared by every instance and holds the itemManagers picked for group
 * translation.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[Serializable]
public class manipulate : MonoBehaviour {
	
	public bool m_over;
	
	public bool approved;
	
	public static List<itemManager> selectionList=new List<itemManager>();
	
	public bool colliding;
	
	public List<GameObject> contentObjects;
	
	private bool deleteMode;
	
	private bool dragging;
	
	private bool dragMode;
	
	private drawStand dS;
	
	public int elem_ind;
	
	public Material ghostmaterial;
	
	public Material deletematerial;
	
	private Material[] ghostMaterials;
	
	private bool highlighted;
	
	private bool holdersMode;
	
	private string[] itemNames;
	
	public float length=1;
	
	private GameObject lHolder;
	
	private Camera mainCamera;
	
	public Material normalmaterial;
	
	public Material outsidematerial;
	
	private Material[] normalMaterials;
	
	private itemManager p_script;
	
	private GameObject parentObj;
	
	private Vector3 pObj_startpos;
	
	public bool registered;
	
	private float ghostSecondsTillDelete=2.0f;
	private bool isGhost;
	
	public bool showRotator;
	
	private GameObject standContainer;
	
	private float translation_x;
	
	private float translation_z;
	
	public Material selectionMaterial;
	
	public Material translateMaterial;
	
	private float ghostTime=0;
	
	private bool translateMode;
	
	private Material[] translationMaterials;

	private Material[] deleteMaterials;
	
	private Material[] outsideMaterials;
	private Material[] selectionMaterials;
	
	private bool rotateMode;

	private bool shiftdePressed;
	
	public itemManager manager{
		get {
			return p_script;
	  	}
	}
	
	/// <summary>
	/// Builds one array per state, each as long as the renderer's material list, so a swap fills
	/// every submesh slot with that state's material.
	/// </summary>
	public void Awake() {
		itemNames=new string[]{this.gameObject.name};
		// The part must sit under a parent that carries the itemManager; the manager property
		// returns that component.
		parentObj = this.transform.parent.gameObject;
		p_script = (itemManager)parentObj.GetComponent(typeof(itemManager));

		normalMaterials=GetComponent<Renderer>().materials;
		int l=normalMaterials.Length;
		ghostMaterials=new Material[l];
		deleteMaterials=new Material[l];
		translationMaterials=new Material[l];
		outsideMaterials=new Material[l];
		selectionMaterials=new Material[l];
		for (int i=0;i<ghostMaterials.Length;i++) {
			ghostMaterials[i]=ghostmaterial;
			deleteMaterials[i]=deletematerial;
			translationMaterials[i]=translateMaterial;
			outsideMaterials[i]=outsidematerial;
			selectionMaterials[i]=selectionMaterial;
		}
	}
	
	public bool GetInterception(){
		return m_over;
	}
	
	public void ghost() {
		GetComponent<Renderer>().enabled=true;
		if (!registered) {
			GetComponent<Collider>().enabled=true;
		}
		ghostExtras();
	} 
	
	public void ghostExtras(){
		GetComponent<Renderer>().materials=deleteMode ? deleteMaterials : ghostMaterials;
		isGhost=true;
		ghostTime=0;
	}
	
	public void Main() {
		
	}
	
	public void menuSelect(int[] selection){
		//получение информации об активном инструменте
		if (isGhost){
			// A part still in ghost state when the tool changes is abandoned: its whole parent is
			// destroyed and no mode flag is updated.
			GameObject.Destroy(this.gameObject.transform.parent.gameObject);
			return;
		}
		
		// Only selection[0] is read here. 9, 6, 10, 11 and 13 each switch on one flag, and any
		// other value leaves all five off.
		deleteMode=(selection[0]==9);
		holdersMode=(selection[0]==6);
		dragMode=(selection[0]==10);
		translateMode=(selection[0]==11);
		rotateMode=(selection[0]==13);
		// Leaving translate mode empties the shared list, and each removed item goes back to its
		// normal look.
		if (!translateMode && selectionList.Count>0) {
			clearSelectionList();
		}

		normal();
		
		// Parts indexed 100 or above keep their renderer and collider as they are. Below 100, any
		// tool other than holders hides the part and makes it unclickable.
		if (elem_ind<100){
			if (holdersMode){
				// Indices 11 to 30 are the frames that take holders; they only become clickable
				// when tilted so that x, rounded to whole degrees, modulo 180 is 90.
				if (elem_ind>=11 && elem_ind<=30){ // Если это светильник и выбранный режим такой же
					if ((Mathf.Round(this.transform.parent.transform.rotation.eulerAngles.x) % 180)==90){
						GetComponent<Renderer>().enabled=true;
						GetComponent<Collider>().enabled=true;
						// selection[3] picks the holder prefab from the drawStand's list, and dS
						// is set only by init, so init must have run before this.
						lHolder=dS.lHolders[selection[3]];
						standContainer=GameObject.Find("standContainer");
					}
				}	
			} else {
				GetComponent<Renderer>().enabled=false;
				GetComponent<Collider>().enabled=false;
			}
		}
	}

	/// <summary>
	/// Toggles membership: a present item is removed and an absent one is added, so this call never
	/// creates a duplicate.
	/// </summary>
	public static void onSelect(itemManager obj) {
		int idx=selectionList.IndexOf(obj);
		if (idx >=0){
			selectionList.Remove(obj);
		}
		else {
			selectionList.Add(obj);
		}
	}

	public void normal() {
		isGhost=false;
		ghostTime=0;
		// The selected look wins in translate mode, then the normal look inside the area bounds;
		// anything else gets the out-of-bounds material.
		if (translateMode && selectionList.IndexOf(p_script)>=0) {
			GetComponent<Renderer>().materials=selectionMaterials;
		} else if (checkForBorder()) {
			GetComponent<Renderer>().materials=normalMaterials;
		} else {
			GetComponent<Renderer>().materials=outsideMaterials;
		}
		
	}

	public void OnGUI() {
		// Event.current exists only during GUI calls, so the shift state is kept here for
		// OnMouseOver to read.
		shiftdePressed=Event.current.shift;
	}

	public void OnMouseDown() {
		Debug.Log("mousedown");
		// A click that a GUI control has already captured is ignored.
		if (GUIUtility.hotControl != 0) {
			return;
		}
		// Drag mode does nothing, and neither does a click before approve has finished waiting.
		if (!dragMode && approved) {
			if (!registered) {
				Debug.Log("register");
				registered=true;
				normal();
				// Registration links the item to its parent plane and counts it in dS. It then
				// sends dS.lastSelection to every connectNew below the item so its connectors
				// follow the current tool.
				if (p_script.parentPlane) {
					p_script.parentPlane.registeredChild=p_script;
				}
				dS.countItems(this.transform.parent.gameObject);
				connectNew[] cnctrs_r=this.transform.parent.gameObject.GetComponentsInChildren<connectNew>();
				foreach (connectNew conctr in cnctrs_r){
					conctr.menuSelect(dS.lastSelection);
				}
				// Даже если там сейчас резерв, то мы не будем сбрасывать!
				if (elem_ind<100){
					// A registered part below 100 stops taking clicks; menuSelect turns the
					// collider back on for frames 11 to 30 in holder mode when they are tilted.
					GetComponent<Collider>().enabled=false;
				}
			} else {
				colliding=false;
				// режимы модификации
				if (deleteMode) {
					// The delete list holds the item's name plus the listName of the banner under
					// each bs1 or bs2 child that has children. dS.removeFromList gets that list
					// before the item is destroyed.
					List<string> itemnames=new List<string>();
					itemnames.Add(this.transform.parent.name);
					Transform bs1=this.gameObject.transform.parent.transform.Find("bs1");
					if (bs1 && bs1.childCount>0) {
						bannerScript item1_script=(bannerScript)bs1.gameObject.GetComponentInChildren(typeof(bannerScript));
						itemnames.Add(item1_script.listName);
					}
					Transform bs2=this.gameObject.transform.parent.transform.Find("bs2");
					if (bs2 && bs2.childCount>0) {
						bannerScript item2_script=(bannerScript)bs2.gameObject.GetComponentInChildren(typeof(bannerScript));
						itemnames.Add(item2_script.listName);
					}
					itemNames=itemnames.ToArray();
					dS.removeFromList(itemNames);
					GameObject.Destroy(this.gameObject.transform.parent.gameObject);
				}
				// размещение полок на имеющиеся рамы
				if (holdersMode && elem_ind<=30 && elem_ind>=11 && lHolder!=null){
					RaycastHit newHitH=new RaycastHit();
					// В любом случае мы начинаем с определения координат объекта от камеры
					if (Physics.Raycast(mainCamera.ScreenPointToRay (Input.mousePosition),out newHitH)) {
					
						// A temporary object faces along the hit normal and is then moved to this
						// part's centre, but at the height of the hit.
						GameObject raycaster=new GameObject();
						raycaster.transform.position=newHitH.point;
						raycaster.transform.LookAt(newHitH.point+newHitH.normal);
						raycaster.transform.position=transform.position;
						Vector3 raypos=raycaster.transform.position;
						raypos.y=newHitH.point.y;
						raycaster.transform.position=raypos;
						// Исходные координаты (если была нажата z координата)
						if (Mathf.Abs( newHitH.point.z-transform.position.z-0.075f)<0.001f){
							Vector3 acoordsb1=raycaster.transform.position;
							acoordsb1.z=acoordsb1.z+0.075f;
							raycaster.transform.position=acoordsb1;
							
						}
						if (Mathf.Abs( newHitH.point.z-transform.position.z+0.075f)<0.001f){
							Vector3 acoordsb1a=raycaster.transform.position;
							acoordsb1a.z=acoordsb1a.z-0.075f;
							raycaster.transform.position=acoordsb1a;
							
						}
						if (Mathf.Abs( newHitH.point.x-transform.position.x-0.075f)<0.001f){
							Vector3 acoordsb1b=raycaster.transform.position;
							acoordsb1b.x=acoordsb1b.x+0.075f;
							raycaster.transform.position=acoordsb1b;
							
						}
						if (Mathf.Abs( newHitH.point.x-transform.position.x+0.075f)<0.001f){
							Vector3 acoordsb1c=raycaster.transform.position;
							acoordsb1c.x=acoordsb1c.x-0.075f;
							raycaster.transform.position=acoordsb1c;
							
						}
						GameObject clonedObject = (GameObject)Instantiate(lHolder,raycaster.transform.position,raycaster.transform.rotation);
						// Only the new holder's position and rotation were needed, so the helper
						// object is destroyed.
						GameObject.Destroy(raycaster);
						clonedObject.transform.parent=standContainer.transform;
						// Устанавливаем параметры для ghostmode чтобы можно было тут же продолжить перемещение и разместить
						manipulate manipulate_script=(manipulate)clonedObject.GetComponentInChildren(typeof(manipulate));
						manipulate_script.init();
						manipulate_script.ghost();
					}

				}
			}
		}
	}
	
	public void OnMouseEnter() {
		m_over=true;
		// Delete mode reuses the ghost path to show the delete material; Update does not advance
		// ghostTime while deleteMode is on.
		if (deleteMode){
			ghostExtras();
		}
		if (registered){
			if (rotateMode){
				GetComponent<Renderer>().materials=selectionMaterials;
			}
			if (translateMode) {
				GetComponent<Renderer>().materials=selectionMaterials;
			}
		}
		if (registered){
			if (rotateMode || deleteMode || translateMode){
				// Registered items show their name while hovered under the rotate, delete or
				// translate tool.
				dS.showCollisionMsg(p_script.itemName, true, 4, "warning");
			}
		}
	}
	
	public void OnMouseExit() {
		m_over=false;
		if (registered){
			if (deleteMode || rotateMode || translateMode){
				normal();
			}
		}
		// This is how a ghost that is never clicked disappears: an unregistered part is destroyed
		// as soon as the pointer leaves it.
		if (!registered) {
			GameObject.Destroy(this.gameObject.transform.parent.gameObject);
		}
	}
	
	public static void clearSelectionList() {
		// Items are taken from the front one at a time, and normal is called on each after its
		// removal, so it no longer counts as selected.
		while (selectionList.Count>0){
			itemManager tmpItem=selectionList[0];
			selectionList.RemoveAt(0);
			tmpItem.normal();
		}
		selectionList.Clear();
	}
	
	public void OnMouseOver() {
		if (!dragMode && registered){
			// Интерполяция по углу
			if (rotateMode && Input.GetMouseButtonDown(0)){
				// Rotation is started on the parent by message, except when the parent's name
				// contains "length".
				if (this.parentObj.name.IndexOf("length")==-1) {
					this.parentObj.SendMessage("startRotation");
				}
			} 
			
			// режим перетаскивания
			if (translateMode && Input.GetMouseButtonDown(0)){
				// Shift-click toggles this item in the selection. A plain click translates this
				// item, and also every other selected item if this one is selected; otherwise the
				// selection becomes this item alone.
				if (shiftdePressed) {
					onSelect(p_script);
				} else {
					p_script.startTranslation();
					if (selectionList.IndexOf(p_script)>=0){
						foreach (itemManager selected in selectionList) {
							if (selected != p_script) {
								selected.startTranslation();
							}
						}
					} else {
						clearSelectionList();
						onSelect(p_script);
					}
				}
			}
		}
		// Set on every frame of hovering; Update clears it for unregistered frames.
		m_over=true;
	}
	
	public void OnTriggerEnter(Collider other) {
		Debug.Log("111triggered with "+other.gameObject.name);
		// Only a ghost reacts, and only to another object named "model" that is neither its own
		// parent nor itself; the whole item is then destroyed.
		if (other.gameObject!=this.gameObject.transform.parent.gameObject && other.gameObject.name=="model" && other.gameObject!=this.gameObject && isGhost){
			colliding=true;
			Debug.Log("triggered with "+other.gameObject.name);
			dS.showCollisionMsg("Невозможно установить секцию", false, 2, "warning");
			GameObject.Destroy(this.gameObject.transform.parent.gameObject);
		}
	
	}
	
	/// <summary>
	/// Marks the part as placed and turns its collider back on if it has one.
	/// </summary>
	public void register() {
		registered=true;
		if (collider!=null) {
			this.collider.enabled=true;
		}
	}

	public void init() {
		m_over=true;
		
		dS=(drawStand)GameObject.Find("mainPlane").GetComponent(typeof(drawStand));
		mainCamera=(Camera)FindObjectOfType(typeof(Camera));
		StartCoroutine(approve());
		// Warns only when the part is out of bounds and its item checks border collisions.
		if (!checkForBorder() && p_script.detectBorderCollision){
			// Показываем, что лишь после регистрации...
			dS.showCollisionMsg("Выход за границы", false, 2, "warning");
		}
	}
	
	/// <summary>
	/// Fails when the top of the renderer bounds is above hmax*5, or when either corner of the
	/// bounds lies outside dS.areaBounds.
	/// </summary>
	public bool checkForBorder(){
		Bounds myBounds = renderer.bounds;
		Bounds border = dS.areaBounds;
		if (myBounds.max.y>dS.hmax*5){
			return false;
		}
		// Проверяем попадаем ли мы в границы
		if (!border.Contains(myBounds.max) || !border.Contains(myBounds.min)){
			return false;
		} else {
			return true;
		}
	
	}
	
	/// <summary>
	/// After 1.5 s clicks are accepted. If showRotator is set and the parent has a renderer, the
	/// parent's renderer and collider are shown.
	/// </summary>
	public IEnumerator approve(){
		yield return new WaitForSeconds(1.5f);
		// Появляется гораздо позднее, чем "register"
		approved=true;
		if (parentObj.renderer!=null && showRotator){
			parentObj.renderer.enabled=true;
			parentObj.collider.enabled=true;
		}
	}
	
	public void Update() {
		// The ghost timer runs only outside delete mode; normal and ghostExtras reset it to zero.
		if (isGhost && !deleteMode) {
			ghostTime=ghostTime+Time.deltaTime;
		}
		if (ghostTime>ghostSecondsTillDelete) {
			GameObject.Destroy(this.gameObject.transform.parent.gameObject);
		}
		
		// An unregistered frame 11 to 30 survives an Update only if m_over was set since the last
		// one. init sets it first, and then OnMouseOver must keep setting it.
		if (elem_ind>=11 && elem_ind<=30 && !registered) {
			if (!m_over) {
				GameObject.Destroy(this.gameObject.transform.parent.gameObject);
			}
			m_over=false;
		}
	}
	
}
