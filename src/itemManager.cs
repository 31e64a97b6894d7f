/*
 * Lets the user move or turn a placed item with the mouse. menuSelect decides whether a click
 * starts moveObject or rotateObject, and both coroutines raycast from the camera on each frame
 * while the left button is held. Moving only records an x/z offset, which Update applies unless
 * the child manipulate script reports a collision; rotation snaps the yaw to steps of angleIncr.
 * Start pushes items whose elem_ind is 100 to 119 back inside the drawing area. resizeBannerEdges
 * merges another item's banner edges into this one's.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class itemManager : MonoBehaviour
{
	private manipulate childScript;

	public int elem_ind;

	private float endingAngle;

	private Camera mainCamera;

	public GameObject mainMesh;

	private bool movingMode;

	private float old_translation_x;

	private float old_translation_z;

	private Material rotationMaterial;

	private float startingAngle;

	private Vector3 startingPosition;

	/// <summary>
	/// Offsets from startingPosition set by moveObject; old_translation_x and old_translation_z
	/// hold the last offset applied without a collision.
	/// </summary>
	private float translation_x;

	private float translation_z;

	public Material translationMaterial;

	private Vector3 up;

	public bannerEdge[] bannerEdges;

	public connectNew[] connects;

	private List<itemManager> connectedItems;

	public connectNew parentPlane;

	private bool moving;

	/// <summary>
	/// Rotation step in degrees; Start lowers it to 15 for items whose name contains "rec".
	/// </summary>
	private int angleIncr = 90;

	public float length = 1f;

	public bool detectBorderCollision = true;

	public string itemName = string.Empty;

	public virtual void Awake()
	{
		this.childScript = (manipulate)this.GetComponentInChildren(typeof(manipulate));
		this.bannerEdges = this.GetComponentsInChildren<bannerEdge>();
		this.connects = this.GetComponentsInChildren<connectNew>();
	}

	public virtual void Main()
	{
	}

	public virtual void normal()
	{
		this.childScript.normal();
	}

	/// <summary>
	/// Pairs edges by index, so obj needs at least as many edges as this item. Each edge moves
	/// toward its partner by half the gap, scaled by the ratio of their z-scales, and grows by the
	/// partner's z-scale. For example, an edge at z 0 with scale 2 and a partner at z 3 with scale
	/// 1 moves 3 * 0.5 / 2 = 0.75 and ends with scale 3. obj's edges are then disabled and obj
	/// shares this item's array.
	/// </summary>
	public virtual void resizeBannerEdges(itemManager obj)
	{
		if (this.bannerEdges != null)
		{
			for (int i = 0; i < this.bannerEdges.Length; i++)
			{
				Transform edge = this.bannerEdges[i].transform;
				Transform objEdge = obj.bannerEdges[i].transform;
				edge.position = edge.position + (objEdge.position - edge.position) * (objEdge.localScale.z / edge.localScale.z) / 2f;
				edge.localScale += new Vector3(0f, 0f, objEdge.localScale.z);
			}
			for (int j = 0; j < obj.bannerEdges.Length; j++)
			{
				obj.bannerEdges[j].enabled = false;
			}
			obj.bannerEdges = this.bannerEdges;
		}
	}

	/// <summary>
	/// Offsets are measured from the first hit point on x and z only, and a frame whose ray misses
	/// keeps the previous offset. The position is written by Update while moving is set, not here.
	/// </summary>
	public virtual IEnumerator moveObject(Vector3 startHit)
	{
		this.startingPosition = this.transform.position;
		this.moving = true;
		while (Input.GetMouseButton(0))
		{
			RaycastHit raycastHit = default(RaycastHit);
			if (Physics.Raycast(this.mainCamera.ScreenPointToRay(Input.mousePosition), out raycastHit))
			{
				this.translation_x = raycastHit.point.x - startHit.x;
				this.translation_z = raycastHit.point.z - startHit.z;
			}
			yield return new WaitForEndOfFrame();
		}
		this.childScript.normal();
	}

	public virtual void OnMouseDown()
	{
		Debug.Log("itemManager - mouseDown");
		RaycastHit raycastHit = default(RaycastHit);
		// A click whose ray hits nothing starts neither coroutine.
		if (Physics.Raycast(this.mainCamera.ScreenPointToRay(Input.mousePosition), out raycastHit))
		{
			if (this.movingMode)
			{
				this.StartCoroutine("moveObject", raycastHit.point);
			}
			else
			{
				this.StartCoroutine("rotateObject", raycastHit.point);
			}
		}
	}

	public virtual void startRotation()
	{
		// One step about the item's own up axis: 90 degrees unless Start set 15.
		this.transform.Rotate(this.transform.up, this.angleIncr, Space.World);
	}

	public virtual void startTranslation()
	{
		this.translation_x = 0f;
		this.translation_z = 0f;
		this.startingPosition = this.transform.position;
		RaycastHit raycastHit = default(RaycastHit);
		if (Physics.Raycast(this.mainCamera.ScreenPointToRay(Input.mousePosition), out raycastHit))
		{
			this.StartCoroutine("moveObject", raycastHit.point);
		}
	}

	public virtual void OnMouseExit()
	{
	}

	public virtual IEnumerator rotateObject(Vector3 startHit)
	{
		float lastAngle = 0f;
		Debug.Log("manager - move");
		Vector3 currentPoint = startHit;
		this.startingAngle = this.transform.rotation.eulerAngles.y;
		Vector3 up = this.transform.up;
		Vector2 startAngle = new Vector2(startHit.x - this.transform.position.x, startHit.z - this.transform.position.z);
		Vector2 endAngle = startAngle;
		while (Input.GetMouseButton(0))
		{
			RaycastHit raycastHit = default(RaycastHit);
			if (Physics.Raycast(this.mainCamera.ScreenPointToRay(Input.mousePosition), out raycastHit))
			{
				currentPoint = raycastHit.point;
			}
			endAngle = new Vector2(currentPoint.x - this.transform.position.x, currentPoint.z - this.transform.position.z);
			// Vector2.Angle is unsigned (0 to 180); the sign of the cross product's z gives the
			// turning side, and a positive z turns the angle into its 360-complement.
			float euler = Vector2.Angle(startAngle, endAngle);
			Vector3 cross = Vector3.Cross(startAngle, endAngle);
			if (cross.z > 0f)
			{
				euler = 360f - euler;
			}
			// Snaps to the nearest step: a start of 90, a drag of 50 and a step of 90 give
			// round(140/90) = 2, so 180; with a step of 15, round(9.33) = 9 gives 135.
			this.endingAngle = this.angleIncr * Mathf.Round((this.startingAngle + euler) / this.angleIncr);
			Quaternion rotation = this.transform.rotation;
			Vector3 eulerAngles = rotation.eulerAngles;
			// The yaw is reset to the last applied angle and then turned by the difference about
			// the up axis captured at the start, so for an item whose up is world up the yaw ends
			// at endingAngle.
			eulerAngles.y = lastAngle;
			rotation.eulerAngles = eulerAngles;
			this.transform.rotation = rotation;
			this.transform.Rotate(up, this.endingAngle - lastAngle, Space.World);
			lastAngle = this.endingAngle;
			yield return new WaitForEndOfFrame();
		}
	}

	public virtual void Start()
	{
		// The camera is whichever one FindObjectOfType returns.
		this.mainCamera = (Camera)UnityEngine.Object.FindObjectOfType(typeof(Camera));
		this.startingAngle = this.transform.rotation.eulerAngles.y;
		if (this.elem_ind >= 100 && this.elem_ind < 120)
		{
			builtupAreaSetup builtupAreaSetup = (builtupAreaSetup)GameObject.Find("mainPlane").GetComponent(typeof(builtupAreaSetup));
			drawStand drawStand = (drawStand)GameObject.Find("mainPlane").GetComponent(typeof(drawStand));
			float gridUnit = drawStand.gridUnit;
			Bounds bounds = this.mainMesh.collider.bounds;
			// Half size rounded up to whole grid units: a gridUnit of 0.5 and an extent of 1.2
			// give ceil(2.4) = 3, so 1.5.
			float halfWidth = gridUnit * Mathf.Ceil(bounds.extents.x / gridUnit);
			Vector3 position = this.transform.position;
			// Each test is made against drawingLimits, but an item that fails is placed against
			// currentBounds at the rounded half size, one side of one axis at a time.
			if (!(position.x >= drawStand.drawingLimits.min.x + bounds.extents.x))
			{
				position.x = builtupAreaSetup.currentBounds.min.x + halfWidth;
				this.transform.position = position;
			}
			position = this.transform.position;
			if (!(position.x <= drawStand.drawingLimits.max.x - bounds.extents.x))
			{
				position.x = builtupAreaSetup.currentBounds.max.x - halfWidth;
				this.transform.position = position;
			}
			float halfDepth = gridUnit * Mathf.Ceil(bounds.extents.z / gridUnit);
			position = this.transform.position;
			if (!(position.z >= drawStand.drawingLimits.min.z + bounds.extents.z))
			{
				position.z = builtupAreaSetup.currentBounds.min.z + halfDepth;
				this.transform.position = position;
			}
			position = this.transform.position;
			if (!(position.z <= drawStand.drawingLimits.max.z - bounds.extents.z))
			{
				position.z = builtupAreaSetup.currentBounds.max.z - halfDepth;
				this.transform.position = position;
			}
			if (this.transform.name.IndexOf("rec") >= 0)
			{
				this.angleIncr = 15;
			}
			this.up = this.transform.up;
		}
	}

	public virtual void menuSelect(int[] selection)
	{
		// Menu entry 11 selects moving; any other entry makes clicks rotate.
		this.movingMode = selection[0] == 11;
	}

	/// <summary>
	/// For example, a start x of 2 and an offset of 0.7 place x at 2.7; if the child then reports a
	/// collision at an offset of 0.9, x stays at 2.7.
	/// </summary>
	public virtual void Update()
	{
		if (this.moving)
		{
			// While colliding, the last offset free of collision is reapplied instead of the new
			// one.
			if (!this.childScript.colliding)
			{
				Vector3 position = this.transform.position;
				position.x = this.startingPosition.x + this.translation_x;
				this.transform.position = position;
				position = this.transform.position;
				position.z = this.startingPosition.z + this.translation_z;
				this.transform.position = position;
				this.old_translation_x = this.translation_x;
				this.old_translation_z = this.translation_z;
			}
			else
			{
				Vector3 position = this.transform.position;
				position.x = this.startingPosition.x + this.old_translation_x;
				this.transform.position = position;
				position = this.transform.position;
				position.z = this.startingPosition.z + this.old_translation_z;
				this.transform.position = position;
			}
		}
	}
}
