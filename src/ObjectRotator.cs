using UnityEngine;
using System.Collections;

// The rotator follows a picture's ratio: its local scale at the first call, x by ratio.x and y by
// ratio.y, so calls don't compound.
public class ObjectRotator : MonoBehaviour {
	private Vector3 startScale;
	private bool scaled;

	public void setRatio (Vector3 ratio) {
		if (!scaled) {
			startScale = transform.localScale;
			scaled = true;
		}
		transform.localScale = new Vector3(startScale.x * ratio.x, startScale.y * ratio.y, startScale.z);
	}
}
