/*
 * Empty Unity component: its Start and Update hooks do nothing.
 */
using UnityEngine;

public class NewBehaviourScript2 : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
