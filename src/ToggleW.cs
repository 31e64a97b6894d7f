/*
 * Each mouse click on the object flips its renderer's visibility.
 */
using UnityEngine;

[System.Serializable]
public class ToggleW : MonoBehaviour {
private object mainScript;

public void Main () { }

public void OnMouseDown(){
renderer.enabled=!renderer.enabled;
print("hit");} 

public void Start () {
}
}
