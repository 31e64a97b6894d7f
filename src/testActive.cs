// test toggle active

using UnityEngine;
public class testActive : MonoBehaviour
{
	public GameObject cube1;
	private GameObject cube2;
	private GameObject cube3;
	
public void Main() {
	}
public void OnGUI() {
			
			if (GUI.Button(new Rect(50,20,100,20),"toggleactive")) {
				// Flips the active flag of cube1. Start replaces cube1 with the scene object named
				// Cube1, even if one was assigned in the inspector.
				cube1.active=!cube1.active;
				}
	
}


public void Start () {
	cube1=GameObject.Find("Cube1");
	cube2=GameObject.Find("Cube2");
	cube3=GameObject.Find("Cube3");
	}
}
