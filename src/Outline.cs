/*
 * Makes an empty child GameObject under the given object and gives it a MeshFilter holding a new
 * mesh; SetVertices stores the array and writes it into that mesh.
 */
using System;
using UnityEngine;

[Serializable]
public class Outline {
	
	public Color color;
	
	private Mesh wireMesh;
	
	public Vector3[] vertices;

	public Outline(GameObject go) {
		
		GameObject newGameObject = new GameObject();
	    newGameObject.transform.parent=go.transform;
		wireMesh = new Mesh();
		newGameObject.AddComponent(typeof(MeshFilter));
		(newGameObject.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh=wireMesh;
	}
	
	public void SetVertices (Vector3[] vert) {
		vertices=vert;
		wireMesh.vertices=vert;
	}
	
}
