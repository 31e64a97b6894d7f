using UnityEngine;
using System.Collections;

// Sits on svgLoader's wire camera and draws the outline of each object it is given (the vertices of
// its "Outline" child as a closed line) in GL lines, in world space, after the camera has rendered.
public class drawWires : MonoBehaviour {
	public Material lineMaterial;
	private GameObject[] objects;

	// null draws nothing.
	public void init (GameObject[] objs) {
		objects = objs;
	}

	void OnPostRender () {
		if (objects == null)
			return;
		if (lineMaterial != null)
			lineMaterial.SetPass(0);
		GL.Begin(GL.LINES);
		foreach (GameObject go in objects) {
			// An object destroyed since init compares equal to null and is passed over.
			Transform outline = (go == null) ? null : go.transform.Find("Outline");
			if (outline == null)
				continue;
			Vector3[] v = outline.GetComponent<MeshFilter>().sharedMesh.vertices;
			for (int i = 0; i < v.Length; i++) {
				GL.Vertex(outline.TransformPoint(v[i]));
				GL.Vertex(outline.TransformPoint(v[(i + 1) % v.Length]));
			}
		}
		GL.End();
	}
}
