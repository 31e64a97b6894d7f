/*
 * Renders the first camera found into an offscreen texture of about mpixSize megapixels at the
 * screen's aspect ratio, and encodes the result as PNG. Start builds the screenshots folder path
 * under the data path and creates the folder, so it must run before shot writes a file. After
 * writing, shot raises displayMsg. OnGUI then shows a centred box with the saved path until any
 * key is pressed.
 */
using UnityEngine;
public class snapShot : MonoBehaviour {
private int cdx=120;
private int cdy=108;
	private string imgPath;
	private string scrShotDirPath;
	public float mpixSize=3f;
	public GUISkin skin1;
	private int lang_ind;
	private bool displayMsg;
	private string saveMsg;
	private drawStand dS;
public void Main () {
}
public void shot() {
	float scrWidth = Screen.width;
		float scrHeight = Screen.height;
		var maxMpix= mpixSize;

		// coef scales both sides so that their product is mpixSize million pixels. For example, a
		// 1920x1080 screen with mpixSize 3 gives coef ≈ 1.203, so the texture is about 2309x1299.
		var coef=Mathf.Sqrt((maxMpix*1000000f/(scrWidth*scrHeight)));
		var w=scrWidth*coef;
		var h=scrHeight*coef;
	Camera cam = (Camera)FindObjectOfType(typeof(Camera));
	Debug.Log("w = "+w+" coef = "+coef);
	RenderTexture rt = new RenderTexture((int)w, (int)h, 24, RenderTextureFormat.ARGB32);
	// The camera draws into rt only for this one Render call. Afterwards the active texture and
	// the camera target are reset, so later frames draw to the screen again.
	cam.targetTexture = rt;
	cam.Render();
	Texture2D image = new Texture2D((int)w,(int)h, TextureFormat.RGB24, false);
	RenderTexture.active = rt;
	image.ReadPixels(new Rect(0, 0, w, h), 0, 0,false);
	RenderTexture.active = null;
	cam.targetTexture = null;
	Destroy(rt);
	var bytes = image.EncodeToPNG();
	// The file is written, and the saved message shown, only in the editor, into the folder that
	// Start creates.
	if (Application.isEditor&&!Application.isWebPlayer){
		imgPath=scrShotDirPath+"/screenshot"+System.DateTime.Now.ToString("dd-MM-yyyy_HH-mm-ss")+".png";
		System.IO.File.WriteAllBytes(imgPath, bytes);
		displayMsg=true;
	}
	DestroyImmediate(image);
}
	public void Start () {
	dS=gameObject.GetComponent<drawStand>();
		scrShotDirPath = Application.dataPath+"/screenshots";
		if (!System.IO.Directory.Exists(scrShotDirPath)) {
			System.IO.Directory.CreateDirectory(scrShotDirPath);
		}
}

public void OnGUI() {
			 var width = Screen.width;
		 	var height = Screen.height;
		GUI.skin=skin1;
		  if(!Application.isWebPlayer&&displayMsg){
		GUI.depth=0;
		GUILayout.BeginArea(new Rect(0,0,Screen.width,Screen.height));
		 GUILayout.FlexibleSpace();
		
		  GUILayout.BeginHorizontal();
		  GUILayout.FlexibleSpace();
		  GUILayout.Box("Сохранено в папке\n"+imgPath+"\nс программой DALVILIA PRIZMA","screenshot");
		  GUILayout.FlexibleSpace();
		  GUILayout.EndHorizontal();
		  
		   GUILayout.FlexibleSpace();
		  
		 GUILayout.EndArea();
		 
		 if (Input.anyKeyDown) {
						displayMsg=false;
					}
		
			}

}
public void setLang(int ind) {
	lang_ind=ind;
	}
}
