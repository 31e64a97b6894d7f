/*
 * Draws a rescale button. A click derives a ratio pair from tex's size, calls meshscale on
 * plane111's Bendmod2, and calls setRatio on rotator's ObjectRotator when that component exists.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class rescaleTest : MonoBehaviour {
	
	public GameObject go;
	
	private Vector3 imgratio=Vector3.one;
	
	public Texture tex;
	
	public void Main () {
	}
	
	public void OnGUI() {
		Rect resetbutton=new Rect(6,406,96,36);
		if (GUI.Button (resetbutton, "rescale")){
			float tex_height=tex.height;
			float tex_width=tex.width;
			// Square roots make x*y equal 1 and x/y equal width/height; a 400x100 texture gives x
			// 2 and y 0.5.
			imgratio.x=Mathf.Sqrt(tex_width/tex_height);
			imgratio.y=Mathf.Sqrt(tex_height/tex_width);
			Debug.Log("x = "+imgratio.x+" y = "+imgratio.y);
			go=GameObject.Find("plane111");
			UnityRuntimeServices.Invoke(go.GetComponent("Bendmod2"), "meshscale", new object[]{imgratio}, typeof(MonoBehaviour));
			Component rotator=GameObject.Find("rotator").GetComponent("ObjectRotator");
			if (rotator!=null){
				UnityRuntimeServices.Invoke(rotator, "setRatio", new object[]{imgratio}, typeof(MonoBehaviour));
			}
		}		
	}
}
