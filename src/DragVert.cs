/*
 * A Unity component that, each frame, projects the mouse cursor into world space at this object's
 * distance from the scene camera. It shows the point's height and the mouse x in a screen box.
 * Releasing the right button over the object starts a coroutine that ends at once.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class DragVert : MonoBehaviour
{
	private bool dragging;

	public float gridUnit;

	private Camera mainCamera;

	private int n;

	private int nd;

	private Vector3 pos3;

	private Vector3 sptr;

	public DragVert()
	{
		pos3 = Vector3.zero;
		gridUnit = 0.15f;
	}

	public IEnumerator DrawHeight(Vector3 startPoint)
	{
		yield break;
	}

	public void Main()
	{
	}

	public void OnGUI()
	{
		GUI.Box(new Rect(10f, 10f, 100f, 60f), sptr.y.ToString() + "\n" + Input.mousePosition.x.ToString());
	}

	public void OnMouseOver()
	{
		if (Input.GetMouseButtonUp(1))
		{
			StartCoroutine("DrawHeight", transform.position);
		}
	}

	public void Start()
	{
		mainCamera = (Camera)FindObjectOfType(typeof(Camera));
	}

	public void Update()
	{
		// The camera-to-object distance is passed as the screen point's z, so the cursor is
		// projected to roughly this object's depth.
		float z = Vector3.Distance(mainCamera.transform.position, transform.position);
		sptr = mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, z));
	}
}
