using UnityEngine;
using System.Collections;
using System;

[Serializable]

public class dragCam : MonoBehaviour {

	private Camera mainCamera;
	private GameObject Manager;
	public bool panning = false;

	/// <summary>
	/// Runs while the middle button is held. Only DragPlane hits within 100 units count, and frames
	/// without one leave the view unchanged.
	/// </summary>
	public IEnumerator DragObject (Vector3 startingHit)
	{
		Camera mainCamera = FindCamera();
		while (Input.GetMouseButton(2))
		{
			RaycastHit[] hits = null;
			Ray mainRay = mainCamera.ScreenPointToRay(Input.mousePosition);
			hits = Physics.RaycastAll(mainRay, 100f);
			if (hits.Length != 0)
			{
				RaycastHit planeHits = new RaycastHit();
				{
					bool flags = true;
					int i = 0;
					RaycastHit[] tmp0 = hits;
					int len4 = tmp0.Length;
					while (i < len4)
					{
						RaycastHit item = tmp0[i];
						if (item.transform.name == "DragPlane")
						{
							planeHits = item;
							flags = false;
							break;
						}
						i++;
					}
					if (!flags)
					{
						// Camera and Manager both shift by the gap between the grab point and the
						// current hit, so the grabbed point stays under the cursor.
						transform.position = transform.position + startingHit - planeHits.point;
						Manager.transform.position = Manager.transform.position + startingHit - planeHits.point;
					}
				}
			}
			yield return new WaitForEndOfFrame();
		}
	}
	
	public Camera FindCamera ()
	{
		// Uses the camera on this object, falling back to Camera.main.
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
		// A drag starts only if the press ray meets an object named "DragPlane".
		if (Input.GetMouseButtonDown(2))
		{
			RaycastHit[] hits = null;
			Ray mainRay = mainCamera.ScreenPointToRay(Input.mousePosition);
			hits = Physics.RaycastAll(mainRay, 100f);
			if (hits.Length != 0)
			{
				RaycastHit planeHits = new RaycastHit();
				{
					bool flags = true;
					int i = 0;
					RaycastHit[] tmp1 = hits;
					int len5 = tmp1.Length;
					while (i < len5)
					{
						RaycastHit item = tmp1[i];
						if (item.transform.name == "DragPlane")
						{
							planeHits = item;
							flags = false;
							break;
						}
						i++;
					}
					if (!flags)
					{
						// Started by name, so DragObject gets the hit point as its single
						// argument.
						StartCoroutine("DragObject", planeHits.point);
					}
				}
			}
		}
	}
}
