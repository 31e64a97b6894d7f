/*
 * Component holding one public float, param, with no behaviour.
 */
using System;
using UnityEngine;

[Serializable]
public class passParams : MonoBehaviour {
	
	public float param;
	
	public void Main () {
	}
}
