/*
 * Manages SVG objects loaded as direct children through a sibling svgImporter, and a wireframe
 * view drawn by drawWires on a separate camera. When nothing is loading, an OnGUI button destroys
 * the children tagged "svg" and starts svgLoad. svgLoad waits on the importer, then attaches
 * ToggleWireframe to each tagged child and caches the children in svgObject. toggleMode switches
 * between showing those renderers and handing the cached objects to drawWires. The loading and
 * info texts come in two languages, and Start picks the second pair when the system language is
 * Polish.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class svgLoader : MonoBehaviour {
 
 public Camera wireCamera;
 
 private string hellostr="abnd";
 private string guiMessage=String.Empty;
 private string url2=String.Empty;
 private svgImporter importer;
 private bool loading;
 
 private string[] infostr;
 private string[] loadingstr;
 private GameObject[] svgObject;
 private int lang=0;
 private bool wireMode;
 private drawWires wireScript; 
 
 public void addInteraction(){
	var arr=new List<GameObject>();
	foreach (Transform t in transform) {
	if (t.gameObject.tag=="svg") {
	t.gameObject.AddComponent("ToggleWireframe");
		arr.Add(t.gameObject);
		}
		}
	svgObject=arr.ToArray();

	}
public void Awake () {
		 
		importer = GetComponent<svgImporter>();
		wireScript=wireCamera.GetComponent<drawWires>(); 
		 loadingstr= new string[2];
		 infostr=new string[2];
		 loadingstr[0]="loading";
		 loadingstr[1]="ładuję";
		 infostr[0]="click on the front side of the graphics to toggle the view fill/outline";
		 infostr[1]="klikaj frontową stronę grafiki, aby przełączać widok wypełnienie/kontur";
		}
public void hello(string htxt){
	hellostr=htxt;
	}

public void hide () {
	 foreach (Transform t in transform) {
	 if (t.gameObject.tag=="svg") {
		t.gameObject.renderer.enabled=false;
		}
		}
	}
public void Main () {

		}
	
	public void OnGUI () {
		GUI.Label ( new Rect(20, 60, 600, 20), hellostr);
		if (loading) {
			
 		 	GUI.Label ( new Rect(20, Screen.height/2, Screen.width, 60), guiMessage);

			guiMessage=guiMessage+".";
				// Each OnGUI call appends a dot. Once the text is 24 characters longer than the
				// base loading word, it restarts; for "loading" that happens past 31 characters.
				if (guiMessage.Length>loadingstr[lang].Length+24) {
					guiMessage=loadingstr[lang];
					}
			} else {
		
		GUI.Label ( new Rect(20, 20, 600, 20), infostr[lang]);

			if ( GUI.Button ( new Rect(10, 32, 150, 20), "SVGswap" ) ){
					svgDestroy();
					StartCoroutine(svgLoad("http://svg-demo.example/Unity/svg/tree.svg"));
			    	

					}

		}
			}
        
        
        public IEnumerator svgLoad(string fileUrl)
	{
	loading=true;
	url2=fileUrl;
	 guiMessage =loadingstr[lang];

	    // When Load returns a Coroutine, yielding it holds svgLoad until that coroutine finishes.
	    // Loading then ends, and a frame later the tagged children get interaction.
	    var co = importer.Load(fileUrl) as Coroutine;
		yield return co;
				 loading=false;
		 	guiMessage=String.Empty;
			yield return null;
			
		addInteraction();
		yield return 0;

		}
		
		public void unhide () {
	 foreach (Transform t in transform) {
	 if (t.gameObject.tag=="svg") {
		t.gameObject.renderer.enabled=true;
		}
		}
	}
		public void toggleMode () {
		wireMode=!wireMode;
		if (wireMode) {
		hide ();
		// svgObject holds the children cached by the last addInteraction, and it is null before
		// any load.
		wireScript.init(svgObject);
		} else {
		unhide();
		wireScript.init(null);
		}
	}
	
	public void svgDestroy () {
	var destrArray=new List<GameObject>();
		 foreach (Transform t in transform) {
		 if (t.gameObject.tag=="svg") {
		 destrArray.Add(t.gameObject);

		}
		}
		// drawWires is reset before the tagged children are destroyed.
		wireScript.init(null);
	 for ( var i=0;i<destrArray.Count;i++) {
	 GameObject.Destroy(destrArray[i]);
		}
		}
	
	public void Start () {
			if (Application.systemLanguage.ToString()=="Polish") {
			lang=1;
			}

		}
}
