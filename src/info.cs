/*
 * Draws one fixed instruction label near the top-left corner of the screen on every GUI pass.
 */
using System;
using UnityEngine;

[Serializable]
public class info : MonoBehaviour
{
	public virtual void Main()
	{
	}

	public virtual void OnGUI()
	{
		GUI.Label(new Rect(20f, 20f, 600f, 20f), "Click an object to see the dimensions");
	}
}
