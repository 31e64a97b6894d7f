/*
 * Lays out a rectangular base, its four sides and a height cube from Bounds values, snapping edges
 * to multiples of 0.015. setScale builds the layout from currentBounds. follow moves one dragged
 * side, stretches the two neighbouring sides and the base between it and its opposite side, and
 * writes that edge back into currentBounds. protectedBounds is reset from minimalBounds and grown
 * by encapsulatePoints, and the sides cannot be dragged into it. The sides list is read as a ring
 * of four: for side i, i+2 is opposite and i+1 and i+3 are its neighbours.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[Serializable]
public class builtupAreaSetup : MonoBehaviour {
	
	public Bounds currentBounds;
	private drawStand drawingScript;
	private float heightSliderValue;
	public Bounds minimalBounds;
	/// <summary>
	/// Region the sides may not enter; follow only accepts positions on or outside its x and z
	/// faces.
	/// </summary>
	public Bounds protectedBounds;
	private float scx;
	private float scy;
	public List<GameObject> sides;
	public GUISkin skin1;
	private float widthSliderValue;
	private float xGridOffset;
	private float yGridOffset;
	public float gridScale = 1.0f;
	/// <summary>
	/// While true, follow mirrors the opposite side about the origin so the base stays centred on
	/// zero.
	/// </summary>
	public bool startupMode = true;
	public GameObject heightcube;
	
	/// <summary>
	/// Reading renderer.material gives each side its own material instance, so the alpha change
	/// stays on these sides.
	/// </summary>
	public void  activate (){
		foreach (GameObject item in sides){
			Color value = item.renderer.material.color;
			value.a = 1;
			item.renderer.material.color = value;
		}
	}
	
	public void  Awake (){
		setScale ();
	}
	
	public void  deactivate (){
		foreach (GameObject item in sides){
			Color value = item.renderer.material.color;
			value.a = 0.5f;
			item.renderer.material.color = value;
		}
	}
	
	/// <summary>
	/// Grows both bounds without shrinking them, after rounding min down and max up to multiples of
	/// 0.015. For example, pmin.x 0.1 is 6.67 steps, floored to 6 to give 0.09, while pmax.x 0.1 is
	/// ceiled to 7 steps to give 0.105.
	/// </summary>
	public void encapsulatePoints (Vector3 pmin, Vector3 pmax){

		pmin.x = 15.0f/1000.0f* Mathf.Floor(pmin.x*1000.0f/15.0f);
		pmin.z = 15.0f/1000.0f* Mathf.Floor(pmin.z*1000.0f/15.0f);
		pmax.x = 15.0f/1000.0f*(Mathf.Ceil(pmax.x*1000.0f/15.0f));
		pmax.z = 15.0f/1000.0f*(Mathf.Ceil (pmax.z*1000.0f/15.0f));
		
		protectedBounds.Encapsulate(pmin);
		protectedBounds.Encapsulate(pmax);
		
		bool changed = false;
		
		if (!currentBounds.Contains(pmin)){currentBounds.Encapsulate(pmin); changed = true;}
		if (!currentBounds.Contains(pmax)){currentBounds.Encapsulate(pmax); changed = true;}
	
			
		
	}
	
	/// <summary>
	/// go should be one of sides. Positive orientation marks a side on the min edge and negative
	/// one on the max edge; an axis other than "x" or "z" does nothing.
	/// </summary>
	public void  follow (GameObject go, Vector3 pos, string axis, int orientation){
		int ind = sides.IndexOf(go);
		if (axis=="x"){
			// A min side may only move to or past protectedBounds.min and a max side only to or
			// past its max; a move that would cut in is dropped entirely.
			if (((orientation>0) && (pos.x<= protectedBounds.min.x)) || ((orientation<0)&&(pos.x>=protectedBounds.max.x))){
				// Rounds to the nearest multiple of 0.015, e.g. 0.52 is 34.67 steps, rounded to
				// 35, giving 0.525.
				pos.x = 15.0f/1000.0f*Mathf.Round(pos.x*1000.0f/15.0f);
				Vector3 pos1 = go.transform.position;
				pos1.x = pos.x;
				go.transform.position = pos1;

				// Dragging a side to x = -1.2 puts the opposite side at 1.2.
				if (startupMode) {
					Vector3 opposite1 = sides[(ind+2)%4].transform.position;
					opposite1.x = -pos.x;
					sides[(ind+2)%4].transform.position = opposite1;
				}
				// Sides at -1.2 and 1.2 give scx 2.4 and hcy 0; the two neighbours and the base
				// are stretched to that span and centred there.
				scx = Mathf.Abs(pos.x - sides[(ind+2)%4].transform.position.x);
				float hcy = 0.5f*(pos.x+sides[(ind+2)%4].transform.position.x);
				Vector3 scale1 = sides[(ind+3)%4].transform.localScale;
				scale1.x = scx;
				sides[(ind+3)%4].transform.localScale = scale1;
				Vector3 position3 = sides[(ind+3)%4].transform.position;
				position3.x = hcy;
				sides[(ind+3)%4].transform.position = position3;
				
				Vector3 scale2 = sides[(ind+1)%4].transform.localScale;
				scale2.x = scx;
				sides[(ind+1)%4].transform.localScale = scale2;
				Vector3 position4 = sides[(ind+1)%4].transform.position;
				position4.x = hcy;
				sides[(ind+1)%4].transform.position = position4;

				Vector3 scale3 = transform.localScale;
				scale3.x = scx;
				transform.localScale = scale3;
				Vector3 base1 = transform.position;
				base1.x = hcy;
				transform.position = base1;

				// Texture tiling follows the span so grid cells keep their world size; the offset
				// always comes from sides[0].
				Vector2 scale4 = renderer.material.mainTextureScale;
				scale4.x = scx*gridScale;
				renderer.material.mainTextureScale = scale4;
				Vector2 value = renderer.material.mainTextureOffset;
				value.x = -gridScale*sides[0].transform.position.x + 0.5f;
				renderer.material.mainTextureOffset = value;

				if (orientation>0) {
					Vector3 min1 = currentBounds.min;
					min1.x = pos.x;
					currentBounds.min = min1;
				}
				if (orientation<0) {
					Vector3 max1 = currentBounds.max;
					max1.x = pos.x;
					currentBounds.max = max1;
				}
			
			}
			
		}
		// Same steps along z, except the span goes into localScale.y and the offset comes from
		// sides[1].
		if (axis=="z"){
			if (((orientation>0) && (pos.z<= protectedBounds.min.z)) || ((orientation<0)&&(pos.z>=protectedBounds.max.z))){
				pos.z = 15.0f/1000.0f*Mathf.Round(pos.z*1000.0f/15.0f);
				Vector3 pos3 = go.transform.position;
				pos3.z = pos.z;
				go.transform.position = pos3;
				if (startupMode) {
					Vector3 opposite2 = sides[(ind+2)%4].transform.position;
					opposite2.z = -pos.z;
					sides[(ind+2)%4].transform.position = opposite2;
				}
				scy = Mathf.Abs(pos.z - sides[(ind+2)%4].transform.position.z);
				float hcd = 0.5f*(pos.z+sides[(ind+2)%4].transform.position.z);
				Vector3 scale5 = sides[(ind+3)%4].transform.localScale;
				scale5.y = scy;
				sides[(ind+3)%4].transform.localScale = scale5;
				Vector3 position1 = sides[(ind+3)%4].transform.position;
				position1.z = hcd;
				sides[(ind+3)%4].transform.position = position1;
				Vector3 scale6 = sides[(ind+1)%4].transform.localScale;
				scale6.y = scy;
				sides[(ind+1)%4].transform.localScale = scale6;
				Vector3 position2 = sides[(ind+1)%4].transform.position;
				position2.z = hcd;
				sides[(ind+1)%4].transform.position = position2;
				Vector3 scale7 = transform.localScale;
				scale7.y = scy;
				transform.localScale = scale7;
				Vector3 base2 = transform.position;
				base2.z = hcd;
				transform.position =base2; 

				Vector2 scale8 = renderer.material.mainTextureScale;
				scale8.y = scy*gridScale;
				renderer.material.mainTextureScale = scale8;
				Vector2 value2 = renderer.material.mainTextureOffset;
				value2.y = -gridScale*sides[1].transform.position.z + 0.5f;
				renderer.material.mainTextureOffset = value2;

				if (orientation>0) {
					Vector3 min2 = currentBounds.min;
					min2.z = pos.z;
					currentBounds.min = min2;
				}
				if (orientation<0) {
					Vector3 max2 = currentBounds.max;
					max2.z = pos.z;
					currentBounds.max = max2;
				}		
				
			} 
			
		}
	}
	
	public void  init (){
		startupMode = true;
		protectedBounds = minimalBounds;
	}
	
	public void  Main (){
	}
	
	public void  OnGUI () {
	}
	
	/// <summary>
	/// Base and height cube get half the x and z extents as scale, and material 1 gets a grid
	/// scaled to the extents. For the offset, scx 2 gives 200 % 15 = 5, so x is -5/200 = -0.025
	/// times gridScale.
	/// </summary>
	public void  setScale (){
		scx = currentBounds.max.x - currentBounds.min.x;
		scy = currentBounds.max.z - currentBounds.min.z;
		float scz = currentBounds.max.y - currentBounds.min.y;
		
		transform.localScale = new Vector3(scx/2.0f,scy/2.0f,1);
		heightcube.transform.localScale = new Vector3(scx/2.0f,scy/2.0f,0.5f*scz);
		heightcube.transform.position = new Vector3(0,1.4f*scz,0);
		transform.position = new Vector3(currentBounds.center.x,-0.27f,currentBounds.center.z);
		
		renderer.materials[1].mainTextureScale = new Vector2(scx*gridScale,scy*gridScale);
		renderer.materials[1].mainTextureOffset = new Vector2(-(scx*100.0f %15.0f)/200.0f*gridScale,-(scy*100.0f %15.0f)/200.0f*gridScale);
		
	}
	
	public void  Start (){
		drawingScript = (drawStand)GetComponent(typeof(drawStand));
	}
	
	/// <summary>
	/// Unlike encapsulatePoints, this rebuilds protectedBounds from minimalBounds plus one snapped
	/// range, so earlier points are dropped; currentBounds is left unchanged.
	/// </summary>
	public void updateProtectedBounds(Vector3 pmin, Vector3 pmax){
		protectedBounds = minimalBounds;
		

		pmin.x = 15.0f/1000.0f* Mathf.Floor(pmin.x*1000.0f/15.0f);
		pmin.z = 15.0f/1000.0f* Mathf.Floor(pmin.z*1000.0f/15.0f);
		pmax.x = 15.0f/1000.0f*(Mathf.Ceil(pmax.x*1000.0f/15.0f));
		pmax.z = 15.0f/1000.0f*(Mathf.Ceil (pmax.z*1000.0f/15.0f));
		
		protectedBounds.Encapsulate(pmin);
		protectedBounds.Encapsulate(pmax);
		
	}
}
