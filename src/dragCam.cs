/*
 * Pans the view with the middle mouse button by moving this object and the object named Manager,
 * so the point first hit on DragPlane stays under the cursor.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]

public class dragCam : MonoBehaviour {

	private Camera mainCamera;
	private GameObject Manager;
	public bool panning = false;

	public IEnumerator DragObject (Vector3 startingHit)
	{
		Camera mainCamera = FindCamera();
		while (Input.GetMouseButton(2))
		{
			Ray mainRay = mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit[] hits = Physics.RaycastAll(mainRay, 100f);
			RaycastHit planeHit = new RaycastHit();
			bool found = false;
			foreach (RaycastHit item in hits)
			{
				if (item.transform.name == "DragPlane")
				{
					planeHit = item;
					found = true;
					break;
				}
			}
			if (found)
			{
				// Both move by the start hit minus the current hit, e.g. start (5,0,5) and current
				// (6,0,5) shift them by (-1,0,0). A frame with no DragPlane hit moves nothing but
				// keeps looping.
				transform.position = transform.position + startingHit - planeHit.point;
				Manager.transform.position = Manager.transform.position + startingHit - planeHit.point;
			}
			yield return new WaitForEndOfFrame();
		}
	}
	
	public Camera FindCamera ()
	{
		// Falls back to Camera.main when this object has no camera.
		return camera == null ? Camera.main : camera;
	}
	
	public void Main ()
	{
	}
	
	public void Start ()
	{
		Manager = GameObject.Find("Manager");
		mainCamera = FindCamera();
	}
	
	public void Update ()
	{
		if (Input.GetMouseButtonDown(2))
		{
			Ray mainRay = mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit[] hits = Physics.RaycastAll(mainRay, 100f);
			RaycastHit planeHit = new RaycastHit();
			bool found = false;
			foreach (RaycastHit item in hits)
			{
				if (item.transform.name == "DragPlane")
				{
					planeHit = item;
					found = true;
					break;
				}
			}
			if (found)
			{
				StartCoroutine("DragObject", planeHit.point);
			}
		}
	}
}
