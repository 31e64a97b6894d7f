/*
 * Lets the player delete a banner or replace the image on its front or back face, and hands its
 * registration to the drawStand found on "mainPlane". A front click (OnMouseDown) or a backside
 * "m_down" message shows printTexture as a placeholder and opens the ImageFileFinder on
 * BannerImages with this object. FileWindowClosed then puts back the saved texture, while OpenFile
 * loads the picked file; texInd chooses the face in both. ghost and normal swap materials while
 * hovering in delete mode, and the first normal call registers the banner.
 */
using UnityEngine;
using System.Collections;

[System.Serializable] 
public class bannerScript : MonoBehaviour {
	
	public string listName = string.Empty;
	public GameObject backSide;
	public bool printableBackside = true;
	public bool registered;
	private bool deleteMode;
	
	/// <summary>
	/// Front and backside materials cached in Awake, so normal can put them back after ghost swaps
	/// in the ghost or delete material.
	/// </summary>
	private Material[] Mats;
	public Material ghostmaterial;
	public Material deletematerial;
	private drawStand dS;
	private bool dragMode;
	
	public Texture printTexture;
	private Texture currentTexture;	
	public string texturePath;
	
	public string backsideTexturePath;
	private Texture currentBacksideTexture;	
	
	public float length;
	
	private bool m_over;
	private bool waitingForResponse;
	/// <summary>
	/// Face of the pending file pick: 0 is the front, 1 the backside, and -1 before any pick.
	/// </summary>
	private int texInd = -1;
	
	
	private System.Collections.Generic.List<bannerEdge> parents = new System.Collections.Generic.List<bannerEdge>();
		
	void Awake(){
		Mats = new Material[2]{renderer.material, backSide.renderer.material};
	}
	/// <summary>
	/// Backside counterpart of OnMouseDown and the mouse enter/exit handlers, driven by string
	/// messages; a backside image pick also needs printableBackside.
	/// </summary>
	public void backSideMsg(string msg){
		
	if (registered && !dragMode)
	switch (msg){
		case "m_down":
		{
			
			// A nonzero hotControl means an IMGUI control owns the mouse, so clicks meant for the
			// GUI do not reach the banner.
			if (GUIUtility.hotControl != 0) return;
			
			if (registered){
				if (deleteMode){
						dS.removeFromList(new string[]{listName});		
						notifyParents();
						// The banner sits under a parent object, and destroying the parent removes
						// the whole assembly.
						Destroy(gameObject.transform.parent.gameObject);
				}
				else if (printableBackside && !Application.isWebPlayer & !waitingForResponse & !ImageFileFinder.isWindowOpened){
						
						texInd = 1;
				    	// The current backside texture is saved first so that FileWindowClosed can
				    	// put it back. The placeholder is tiled to the parent's z and y scale, so
				    	// a scale of 2 by 1 repeats it twice across and once down.
				    	currentBacksideTexture = backSide.renderer.material.mainTexture;
				    	backSide.renderer.material.mainTexture =  printTexture;
						backSide.renderer.material.mainTextureScale = new Vector2(transform.parent.localScale.z,transform.parent.localScale.y);
						
						var cust = new string[]{"*.jpg","*.png","*.jpeg"};
						GameObject Fio = GameObject.Find("FileIO");
						ImageFileFinder FileFinder = Fio.GetComponent<ImageFileFinder>(); 
						
						string myfolder = Application.dataPath + "/BannerImages/";
						
    					if (!System.IO.Directory.Exists(myfolder)){
					        System.IO.Directory.CreateDirectory(myfolder);
					    }
					    
						FileFinder.setPath(myfolder);
						
						FileFinder.Setup(cust);
						FileFinder.SetGameObject(gameObject);
						FileFinder.OpenFileWindow();
						// Blocks a second file window on this banner until FileWindowClosed or
						// OpenFile clears it.
						waitingForResponse = true;
				}
			}
			
			
			break;
		}
		case "m_enter":
		{
		
			m_over = true;
			if (deleteMode)
				ghost();
		
			break;
		}
		case "m_exit":
		{
	
			m_over = false;
			if (deleteMode)
				normal();
			break;
		}				
		}
	}
	
	/// <summary>
	/// Ends a pick by putting back the texture saved for the face in texInd and resetting its
	/// tiling to 1 by 1.
	/// </summary>
	void FileWindowClosed(){
		waitingForResponse = false;
		Debug.Log("closeeeee");
		
		if (texInd == 0){
				renderer.material.mainTexture = currentTexture;
				renderer.material.mainTextureScale = Vector2.one;
		}
		
		if (texInd == 1){
				backSide.renderer.material.mainTexture = currentBacksideTexture;
				backSide.renderer.material.mainTextureScale = Vector2.one;
		
		}

	}
	
	/// <summary>
	/// Outside delete mode it gives both faces the ghost material and turns off both colliders. In
	/// delete mode it uses the delete material and leaves the colliders on.
	/// </summary>
	public void ghost(){
		foreach(Renderer ren in new Renderer[]{renderer,backSide.renderer}){
			ren.material = (!deleteMode)? ghostmaterial : deletematerial;	
		}
		if (!deleteMode){
			collider.enabled = false;
			backSide.collider.enabled = false;
		}
	}
	
	void Main () {
	
	}
	
	/// <summary>
	/// Only the first entry is read: 9 turns on delete mode, 10 drag mode, and any other value
	/// turns both off.
	/// </summary>
	void menuSelect(int[] selection){
			deleteMode = (selection[0] == 9);
			dragMode = (selection[0] == 10);
	}
	
	
	/// <summary>
	/// Restores the cached materials. Only the first call, while unregistered, turns the colliders
	/// on and reports the parent's name to drawStand, which Start must already have found.
	/// </summary>
	public void normal(){
		gameObject.renderer.material = Mats[0];
		backSide.renderer.material = Mats[1];
		
		if (!registered){
			registered = true;
			collider.enabled = true;
			backSide.collider.enabled = true;
			dS.updateItemList(transform.parent.name,transform.parent.name);
			dS.countItems(transform.parent.gameObject); 
		}
	}
	
	public void addParent(bannerEdge be){
	
		parents.Add(be);
	}
	
	private void notifyParents(){
	
		foreach(bannerEdge be in parents){
			// The cast to UnityEngine.Object makes the comparison use Unity's null check, which
			// also skips edges whose objects were destroyed.
			if (!((be as UnityEngine.Object)== null))
				be.confirmed = false;
		}
	}
	
	void OnMouseDown () {

			if (GUIUtility.hotControl != 0) return;
			
			if (registered && !dragMode){
				if (deleteMode){
						dS.removeFromList(new string[]{listName});
						notifyParents();
						Destroy(gameObject.transform.parent.gameObject);
				}
				else if (!Application.isWebPlayer & !waitingForResponse & !ImageFileFinder.isWindowOpened){
						texInd = 0;
						currentTexture = renderer.material.mainTexture;
						renderer.material.mainTexture =  printTexture;
						renderer.material.mainTextureScale = new Vector2(transform.parent.localScale.z,transform.parent.localScale.y);
						
						var cust = new string[]{"*.jpg","*.png","*.jpeg"};
						GameObject Fio = GameObject.Find("FileIO");
						ImageFileFinder FileFinder = Fio.GetComponent<ImageFileFinder>(); 
						
						string myfolder = Application.dataPath + "/BannerImages/";
						
    					if (!System.IO.Directory.Exists(myfolder)){
					        System.IO.Directory.CreateDirectory(myfolder);
					    }
					    
						FileFinder.setPath(myfolder);
						
						FileFinder.Setup(cust);
						FileFinder.SetGameObject(gameObject);
						FileFinder.OpenFileWindow();
						waitingForResponse = true;
				}
			}
	}
		
	void OnMouseEnter () {
		m_over = true;
		if (deleteMode)
			ghost();
		
	}

	void OnMouseExit () {

		m_over = false;
		if (deleteMode)
			normal();
	}
	
	/// <summary>
	/// Waits for the file to load through WWW, then stores the path and applies the texture to the
	/// face in texInd, undoing the placeholder tiling.
	/// </summary>
	IEnumerator OpenFile(string customfilepath){
	
			var customImgWWW = new WWW("file://" + customfilepath);			
			yield return customImgWWW;
				
			if (texInd == 0){
				texturePath = customfilepath;
				renderer.material.mainTexture = customImgWWW.texture;
				renderer.material.mainTextureScale = Vector2.one;
			}
			
			if (texInd == 1){
			
				backsideTexturePath = customfilepath;
				backSide.renderer.material.mainTexture = customImgWWW.texture;
				backSide.renderer.material.mainTextureScale = Vector2.one;
		
			}
			
			waitingForResponse = false;
	}
		
	/// <summary>
	/// Unlike OpenFile, the face comes from the caller and waitingForResponse is left untouched, so
	/// a stored path can be reapplied without a file window.
	/// </summary>
	public IEnumerator setTexture(string customfilepath, int ind){
	
			var customImgWWW = new WWW("file://" + customfilepath);			
			yield return customImgWWW;

			if (ind == 0){
				
				texturePath = customfilepath;
				renderer.material.mainTexture = customImgWWW.texture;
				renderer.material.mainTextureScale = Vector2.one;

			}
			
			if (ind == 1){
			
				backsideTexturePath = customfilepath;
				backSide.renderer.material.mainTexture = customImgWWW.texture;
				backSide.renderer.material.mainTextureScale = Vector2.one;
		
			}
	}
	

	
	/// <summary>
	/// Runs after Awake. dS must be set here before any delete or normal call, since both use it.
	/// </summary>
	void Start () {
	
		var Fio2 = GameObject.Find("mainPlane");
		dS = (drawStand) Fio2.GetComponent(typeof(drawStand)); 
		
		printTexture = dS.printTexture;
	
	}
	
	
}
