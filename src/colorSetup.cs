/*
 * Sets the colour of Cube/1's shared first material, which changes every renderer using it; does
 * nothing if Cube/1 is absent.
 */
using UnityEngine;
using System;

[Serializable]
public class colorSetup : MonoBehaviour {

	private int cdx = 230, cdy = 86; 
	public Texture2D colorPicker;
	public GUISkin skin1;
	
	public void  Main (){
	}
	
	public void  OnGUI () {
	}
	
	public void setColor(Color col){
		GameObject myobj = GameObject.Find("Cube/1");
		if (myobj != null){
			myobj.renderer.sharedMaterials[0].color = col;
		}
	}
}
