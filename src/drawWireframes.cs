using UnityEngine;
using System.Collections;

// Sits on the main camera and draws the figure last asked for (the measuring line or the outline of
// the area being drawn) as GL lines after the camera has rendered.
public class drawWireframes : MonoBehaviour {
	public Material lineMaterial;
	// Point pairs, each pair one segment in world space.
	private Vector3[] points = new Vector3[0];

	public void clear () {
		points = new Vector3[0];
	}

	public void drawLine (Vector3 start, Vector3 end) {
		points = new Vector3[]{start, end};
	}

	// The box between two opposite corners. size is width, depth and height; its height is the
	// least the box gets, so two corners on the floor still give a box of 12 edges.
	public void drawBox (Vector3 corner1, Vector3 corner2, Vector3 size) {
		float y0 = Mathf.Min(corner1.y, corner2.y);
		float[] xs = {corner1.x, corner2.x}, ys = {y0, Mathf.Max(Mathf.Max(corner1.y, corner2.y), y0 + size.z)}, zs = {corner1.z, corner2.z};
		points = new Vector3[24];
		int k = 0;
		// Each pair of the other two coordinates gives one edge along x, one along y and one along z.
		for (int i = 0; i < 2; i++) {
			for (int j = 0; j < 2; j++) {
				points[k++] = new Vector3(xs[0], ys[i], zs[j]);
				points[k++] = new Vector3(xs[1], ys[i], zs[j]);
				points[k++] = new Vector3(xs[i], ys[0], zs[j]);
				points[k++] = new Vector3(xs[i], ys[1], zs[j]);
				points[k++] = new Vector3(xs[i], ys[j], zs[0]);
				points[k++] = new Vector3(xs[i], ys[j], zs[1]);
			}
		}
	}

	void OnPostRender () {
		if (points.Length == 0)
			return;
		if (lineMaterial != null)
			lineMaterial.SetPass(0);
		GL.Begin(GL.LINES);
		foreach (Vector3 p in points)
			GL.Vertex(p);
		GL.End();
	}
}
