/*
 * A mouse click hides this object's renderer and calls toggleMode on the svgLoader of its parent.
 */
using UnityEngine;

[System.Serializable]
public class ToggleWireframe : MonoBehaviour {
private svgLoader mainScript;

public void Main () { }

public void OnMouseDown(){
renderer.enabled=false;
print("hit");
mainScript.toggleMode();} 

public void Start () {
mainScript=transform.parent.gameObject.GetComponent<svgLoader>();
}
}
