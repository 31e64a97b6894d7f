/*
 * Puts a user image on this object's second material. A right-click calls requestData through
 * Application.ExternalCall with the object's name; submissionDone and takeData then take the
 * reply. takeData downloads the named image from user_textures/upload under the data path, scales
 * the mesh through Bendmod2 to the image's proportions and sets the image as the texture. While
 * the pointer hovers, an English or Polish tip follows the cursor, and Update scrolls the texture
 * at texScrollSpeed to show loading.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using System.Collections;

[Serializable]
public class retexturizer : MonoBehaviour {
	
	private float texScrollSpeed;
	
	public Texture loadingTexture;
	
	private int i2=1;
	
	private string loadedImgName="";
	
	private Vector3 imgratio=Vector3.one;
	
	private float imgLoadingProgress;
	
	private bool requestInProgress;
	
	private bool downloading;
	
	private WWW newImgWWW;
	
	public GUISkin skin1;
	
	private Rect downloadingInfo;
	
	private bool infoOn;
	
	private bool infoShown;
	
	private GUIContent lguicontent;
	
	private Component rotator_script;
	
	private bool unsubmitedData;
	
	private int lang;
	
	private string[] The_texture=new string[]{"Downloading the texture ","Pobieranie tekstury "};
	
	private string[] tip=new string[]{"right-click to put your texture on the object","kliknij obiekt prawym przyciskiem myszy aby umieścić na nim swoją teksturę"};
	
	public void DoMyWindow (int windowID) {
		// The strip's width is 400 times the download's progress, so this needs newImgWWW to
		// exist; the drag area covers the whole window.
		GUI.Box(new Rect(50,28,400*newImgWWW.progress,12),"","loadingstrip");
		GUI.DragWindow (new Rect (0,0,10000,10000));
	}
	
	public void Main () {
	}
	
	public void OnGUI() {
		
		GUI.depth=0;
		GUI.skin=skin1;
		if (Application.loadedLevel!=0) {
			int bwidth=Screen.width;
			int bheight=Screen.height;
			
			if (infoOn) {
				GUIStyle lguistyle=new GUIStyle("tt1");
				float lheight=lguistyle.CalcHeight (lguicontent, 200);
				// GUI y runs opposite to mouse y, and subtracting the label height puts the tip
				// just above the pointer.
				GUI.Label (new Rect(Input.mousePosition.x,bheight-Input.mousePosition.y-lheight,200,lheight),lguicontent,"tt1");
			}
			
			
				}
	}
	
	public void OnMouseDown() {
	}
	
	public void OnMouseEnter() {
		if (!infoShown){
			infoOn=true;
		}
	}
	
	public void OnMouseExit() {
		infoOn=false;
	}
	
	public void OnMouseOver() {
		// unsubmitedData blocks further requests until submissionDone clears it.
		if (Input.GetMouseButtonDown(1) && !unsubmitedData){
			requestInProgress=true;
			object[] @params=new object[]{this.gameObject.name,"texture",0};
			Application.ExternalCall("requestData", @params);
			i2++;
			unsubmitedData=true;
		}
	}
	
	public void Start () {
		rotator_script=GameObject.Find("rotator").GetComponent("ObjectRotator");
		// Configuring the language
		if (Application.systemLanguage.ToString()=="Polish"){
			// Any other system language keeps index 0, the first entry of each text array.
			lang=1;	
		}
		lguicontent=new GUIContent(tip[lang]);
	}
    
	public void submissionDone() {
		// Shows the loading texture and starts it scrolling at 0.1.
		this.renderer.materials[1].mainTexture=loadingTexture;
		unsubmitedData=false;
		texScrollSpeed=0.1f;
	}
	
	public IEnumerator takeData(string datastr) {
		// The reply needs at least one '?'; the part after the first one is the image name, so
		// "a?b.png" gives "b.png".
		string[] replyParts=datastr.Split("?"[0]);
		string imgName=replyParts[1]; // дополнительно оставляем имя изображения
		this.renderer.materials[1].mainTexture=loadingTexture;
		loadedImgName=imgName;
		
		// Without a pending right-click request, the reply only shows the loading texture and
		// records the name.
		if (requestInProgress){
			string adp=Application.dataPath;
			// Временно www-путь из-за проблемы с пересылом аргументов в js формате
			string newImageUrl=adp+"/user_textures/upload/"+imgName;
			newImgWWW=new WWW(newImageUrl);
			downloading=true;
			texScrollSpeed=-0.3f;
			yield return newImgWWW;
			texScrollSpeed=0;
			// A failed download changes nothing.
			if (newImgWWW.error!=null) {downloading=false; requestInProgress=false; yield break;}
			// Read once: each read of a download's texture makes a new texture.
			Texture2D newTex=newImgWWW.texture;
			newImgWWW.Dispose();
			float th=newTex.height;
			float tw=newTex.width;
			// Same ratio pair as the rescale button: a 200x800 image gives x 0.5 and y 2.
			imgratio.x=Mathf.Sqrt(tw/th);
			imgratio.y=Mathf.Sqrt(th/tw);
			UnityRuntimeServices.Invoke(this.GetComponent("Bendmod2"), "meshscale", new object[]{imgratio}, typeof(MonoBehaviour));
			this.renderer.materials[1].mainTexture=newTex;
			downloading=false;
			requestInProgress=false;
		}
	}
	
	public void Update() {
		float offset = Time.time * texScrollSpeed;
        // The offset is time times speed, so a speed of 0 puts the offset back at zero.
        this.renderer.materials[1].mainTextureOffset = new Vector2 (0,offset);
	}
	
	
}
