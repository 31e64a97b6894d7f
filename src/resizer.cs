/*
 * Lets a handle be dragged and sends each dragged position to the builtupAreaSetup on mainPlane.
 * Pressing activates it and records the offset between the handle and the pointer, dragging passes
 * the new point with axis and orientation, and releasing deactivates it.
 */
using System;
using UnityEngine;

[Serializable]
public class resizer : MonoBehaviour {
	
	public bool activeflag;
	
	public string axis;

	private builtupAreaSetup bAS;
	
	private Camera mainCamera;
	
	private Vector3 offset;
	
	public int orientation;
	
	private Vector3 screenPoint;
	
	public void Main () {
	}
	
	public void OnMouseDown() {
	if (enabled) {
		bAS.activate();
		screenPoint=mainCamera.WorldToScreenPoint(this.transform.position);
		// The pointer is projected at the handle's screen depth, and the offset keeps the handle
		// from jumping onto the cursor.
		offset=this.transform.position-mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,screenPoint.z));
		activeflag=true;
	}
}
	
	public void OnMouseDrag() {
		if (enabled) {
			Vector3 curScreenPoint=new Vector3(Input.mousePosition.x,Input.mousePosition.y,screenPoint.z);
			Vector3 curPosition=mainCamera.ScreenToWorldPoint(curScreenPoint) + offset;
			bAS.follow(this.gameObject,curPosition, this.axis, orientation);
		}
	}
	
	public void OnMouseUp() {
		if (enabled) {
			Debug.Log("upevent");
			bAS.deactivate();
			activeflag=false;
		}
	}
	
	public void Start() {
		mainCamera=(Camera)FindObjectOfType(typeof(Camera));
		bAS=(builtupAreaSetup)GameObject.Find("mainPlane").GetComponent(typeof(builtupAreaSetup));
	}
	
	public void Update () {
		if (activeflag){
			// While active, the depth is refreshed every frame because follow may move the handle.
			screenPoint=mainCamera.WorldToScreenPoint(this.transform.position);
		}
	}
}
