using UnityEngine;

/// <summary>
/// Clears the selection list
/// </summary>
public class ClearSelectionListOnClick : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
    /// Called when the mouse is pressed over this object
    /// </summary>
	void OnMouseDown()
    {
        // Fires only if this object has a collider.
        manipulate.clearSelectionList();
    }
}
