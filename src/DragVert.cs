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
		Rect rect = new Rect(10f, 10f, 100f, 60f);
		string text = sptr.y.ToString();
		string str = "\n";
		Vector3 mousePosition = Input.mousePosition;
		GUI.Box(rect, text + str + mousePosition.x.ToString());
	}

	public void OnMouseOver()
	{
		// Button 1 is the right button, caught only on the frame it is released over this
		// collider.
		if (Input.GetMouseButtonUp(1))
		{
			StartCoroutine("DrawHeight", transform.position);
		}
	}

	public void Start()
	{
		// Update depends on this camera.
		mainCamera = (Camera)FindObjectOfType(typeof(Camera));
	}

	public void Update()
	{
		float z = Vector3.Distance(mainCamera.transform.position, transform.position);
		Vector3 mousePosition = Input.mousePosition;
		float x = mousePosition.x;
		Vector3 mousePosition2 = Input.mousePosition;
		// The z value sets how far from the camera the cursor is projected; here it is the
		// object's straight-line distance.
		sptr = mainCamera.ScreenToWorldPoint(new Vector3(x, mousePosition2.y, z));
	}
}
