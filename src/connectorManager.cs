/*
 * Lets a placed connector be deleted. While tool 9 is selected, hovering swaps in the ghost
 * material and leaving restores the normal one. A click removes the content object's name from the
 * drawStand list and destroys this object.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]

public class connectorManager : MonoBehaviour {

	public GameObject contentObject;
	private bool deleteMode = false;
	private drawStand dS;
	public int elem_ind;
	public Material ghostmaterial;
	private string[] itemNames;
	public Material normalmaterial;
	
	public IEnumerator approve ()
	{
		while (true)
		{
			yield return new WaitForEndOfFrame();
		}
	}
	
	public void Awake ()
	{
		// The name is captured once, so renaming contentObject later does not change what removal
		// sends.
		itemNames = new string[]{contentObject.name};
	}
	
	public void ghost ()
	{
		Debug.Log("GHOOOOOST");
		renderer.enabled = true;
		contentObject.renderer.material = ghostmaterial;
	}
	
	public void Main ()
	{
	}
	
	public void menuSelect (int[] selection)
	{
		// The cut tool (9) turns on delete mode. Any other value turns it off.
		deleteMode = selection[0] == 9;
	}
	
	public void normal ()
	{
		renderer.enabled = false;
		contentObject.renderer.material = normalmaterial;
	}
	
	public void OnMouseDown ()
	{
		if (deleteMode)
		{
			dS.removeFromList(itemNames);
			Destroy(gameObject);
		}
	}
	
	public void OnMouseEnter ()
	{
		if (deleteMode)
		{
			ghost();
		}
	}
	
	public void OnMouseExit ()
	{
		if (deleteMode)
		{
			normal();
		}
	}
	
	public void Start ()
	{
		dS = (drawStand)GameObject.Find("mainPlane").GetComponent(typeof(drawStand));
	}
}
