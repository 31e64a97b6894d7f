/*
 * Logs the name of each object whose collider enters this object's trigger.
 */
using UnityEngine;
public class testCollision : MonoBehaviour
{
	

public void Main()  {
}
public void OnTriggerEnter (Collider other) {
 Debug.Log("triggered with " + other.gameObject.name);
 }
}
