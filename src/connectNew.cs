/*
 * Acts as a hover target on a placed item: the selected tool decides whether it is shown and which
 * drawStand prefab it offers, and hovering spawns a ghost copy of that prefab for placement.
 * menuSelect must run after Start, which caches the drawStand, the parent's itemManager and its
 * elem_ind. OnMouseEnter then uses the prefab and tool index that menuSelect stored.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[Serializable]
public class connectNew : MonoBehaviour {

	private int foot_ind = -1;
	private BoxCollider boxcollider;
	private GameObject currentPrefab;
	private drawStand dS;
	public Color gcolor;
	private GameObject ghost;
	private bool hasExited;
	public Color hcolor;
	public Vector3 pos = Vector3.zero;
	private Quaternion rot1 = Quaternion.identity;
	public Color ncolor;
	public int sel_ind = -1;
	private int p_elem_ind;
	private itemManager p_script;
	private GameObject[] prefabs;
	private Vector3 tp;
	private Vector3 tpp;
	private int[] lastSelection;

	private itemManager _registeredChild;
	public itemManager registeredChild{
		get{return _registeredChild;}
		set{_registeredChild = value;}
	}

	public itemManager manager{
		get{ return p_script;}
	}

	public void highlight()
	{
		renderer.material.color = hcolor;
	}

	public void Main ()
	{
	}
	
	/// <summary>
	/// selection[0] picks the tool: 0 feet, 1 arcs, 2 lengths and 3 connector, while anything else
	/// hides this target. Feet show only when the parent sits below y 0.11 with elem_ind 101, and
	/// connectors only for parent elem_ind 11 to 30. Only the connector case enables the box
	/// collider.
	/// </summary>
	public void menuSelect (int[] selection)
	{
		lastSelection = selection;
		tp = transform.position;
		tpp = transform.parent.position; 
		
		sel_ind = selection[0];
		switch (selection[0]){
		case 0:
		foot_ind = selection[1];
		if ((transform.parent.position.y<0.11f)&&(p_elem_ind == 101)){
			currentPrefab = dS.feet[selection[1]];
			renderer.enabled = true;
			collider.enabled = true;
			if (boxcollider!=null){boxcollider.enabled = false;}
		}else{
			renderer.enabled = false;
			collider.enabled = false;
			if (boxcollider!=null){boxcollider.enabled = false;}
		};
		break;
		case 3:
		
		if ((p_elem_ind>=11)&&(p_elem_ind<=30)){
			currentPrefab = dS.connector;
			renderer.enabled = true;
			collider.enabled = true;
			if (boxcollider!=null){boxcollider.enabled = true;}
		}else{
			renderer.enabled = false;
			collider.enabled = false;
			if (boxcollider!=null){boxcollider.enabled = false;}
		};
		break;
		
		case 1:
		currentPrefab = dS.arcs[selection[5]];
		renderer.enabled = true;
		collider.enabled = true;
		if (boxcollider!=null){boxcollider.enabled = false;}
		break;
		case 2:
		currentPrefab = dS.lengths[selection[2]];
		renderer.enabled = true;
		collider.enabled = true;
		if (boxcollider!=null){boxcollider.enabled = false;}
		break;
		default:
		renderer.enabled = false;
		collider.enabled = false;
		if (boxcollider!=null){boxcollider.enabled = false;}
		break;
		}
	}

	public void OnMouseEnter ()
	{
		// An existing ghost or a hidden target blocks spawning; because ghost is cleared after
		// each spawn, every new mouse entry can spawn another.
		if ((ghost==null)&&(renderer.enabled)){
			tp = transform.position;
			tpp = transform.parent.position; 
			//calculate connectivity to the ground
			float f_lth = ((itemManager)currentPrefab.GetComponent(typeof(itemManager))).length;
			RaycastHit hit;
			hit = new RaycastHit();
			// A foot goes on the ground under the parent, laid flat by a 90 degree x rotation. It
			// is turned 90 degrees about y within 0.3 of a drawing limit: foot 1 near max z (or
			// -90 if also near max x), and foot 2 near either z limit.
			if (sel_ind == 0){
				pos = tpp;
				pos.y = 0;
				rot1 = Quaternion.Euler(new Vector3(90, 0, 0));
				if (foot_ind == 1)
				{
					if (pos.z >= dS.drawingLimits.max.z-0.3f) { rot1 = Quaternion.Euler(new Vector3(90, 90, 0)); if (pos.x >= dS.drawingLimits.max.x-0.3f) { rot1 = Quaternion.Euler(new Vector3(90, -90, 0)); }; };
				}
				if (foot_ind == 2)
				{
					if (pos.z <= dS.drawingLimits.min.z+0.3f) { rot1 = Quaternion.Euler(new Vector3(90, 90, 0)); };
					if (pos.z >= dS.drawingLimits.max.z-0.3f) { rot1 = Quaternion.Euler(new Vector3(90, 90, 0));  };
				}
				Vector3 myVector = -Vector3.up;
				bool colliding = Physics.Raycast(tpp, myVector, out hit);
				// If something lies below the parent within the foot length plus 0.074, no foot is
				// spawned.
				if ((colliding) &&  (hit.distance < f_lth + 0.074f))
				{ 
					if (hit.distance > 0.084f) {
						Debug.Log("000085 " + f_lth.ToString () + "hit "+hit.distance.ToString());
					}
					return;
				}
			}else{
				rot1 = gameObject.transform.rotation;
				pos = tp;
			}
			
			// build ghostobject
			ghost = (GameObject)Instantiate(currentPrefab, pos, rot1);
			// The ghost keeps the prefab name without Unity's (Clone) suffix, checks border
			// collisions against this plane and is parented to the item's parent.
			ghost.name = ghost.name.Replace("(Clone)",string.Empty);
			
			manipulate manScript = (manipulate)ghost.GetComponentInChildren(typeof(manipulate));
			ghost.GetComponent<itemManager>().detectBorderCollision = true;
			ghost.GetComponent<itemManager>().parentPlane = this;
			manScript.showRotator = true;
			manScript.registered = false;
			ghost.transform.parent =transform.parent.parent;
			manScript.init();
			manScript.ghost();
			
			ghost = null;

		}
	}

	public void Start ()
	{
		dS = (drawStand)GameObject.Find("mainPlane").GetComponent(typeof(drawStand));
		// elem_ind is read only once here, so later changes to the parent's value are not seen by
		// menuSelect.
		p_script = (itemManager)transform.parent.gameObject.GetComponent(typeof(itemManager));
		p_elem_ind = p_script.elem_ind;
	}
	
	public IEnumerator testInterception ()
	{
		// Requires ghost to be set. While the ghost lives and reports an interception, it is
		// destroyed; the loop ends once it is gone.
		while (ghost != null && ((manipulate)ghost.GetComponentInChildren(typeof(manipulate)))
			.GetInterception())
		{
			Destroy(ghost);
			yield return new WaitForEndOfFrame();
		}
		ghost = null;
	}

	public void unhighlight()
	{
		renderer.material.color = ncolor;
	}
}
