using UnityEngine;
using System.Collections;

// Stretches the object's mesh to a picture's ratio: x by ratio.x and y by ratio.y, always from the
// vertices the mesh had at the first call, so calls don't compound.
public class Bendmod2 : MonoBehaviour {
	private Vector3[] startVertices;

	public void meshscale (Vector3 ratio) {
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		if (startVertices == null)
			startVertices = mesh.vertices;
		Vector3[] v = new Vector3[startVertices.Length];
		for (int i = 0; i < v.Length; i++)
			v[i] = new Vector3(startVertices[i].x * ratio.x, startVertices[i].y * ratio.y, startVertices[i].z);
		mesh.vertices = v;
		mesh.RecalculateBounds();
	}
}
