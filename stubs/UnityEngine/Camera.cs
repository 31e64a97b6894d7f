// Stand-in for Unity's Camera (headless engine stand-in): a perspective view from its
// transform (looking along its +z) onto Screen's pixels, origin bottom left; Render draws nothing (no picture).
namespace UnityEngine {

public class Camera : Behaviour {
	public float fieldOfView { get; set; } = 60f;
	public float nearClipPlane { get; set; } = 0.3f;
	public float farClipPlane { get; set; } = 1000f;
	public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0.02f);
	public RenderTexture targetTexture { get; set; }
	public float aspect { get { return (float)Screen.width / Screen.height; } }

	public static Camera main {
		get {
			foreach (Object o in FindObjectsOfType(typeof(Camera))) {
				Camera c = o as Camera;
				if (c != null && c.enabled && c.tag == "MainCamera") return c;
			}
			return null;
		}
	}

	// the picture is not drawn: there is no renderer, a target texture stays as it is
	public void Render() { }

	float TanHalf { get { return (float)System.Math.Tan(fieldOfView * System.Math.PI / 360.0); } }

	// screen x, y (pixels) and z (distance along the view) to the camera's local space
	Vector3 View(Vector3 p) {
		float k = TanHalf * p.z;
		return new Vector3((2f * p.x / Screen.width - 1f) * k * aspect, (2f * p.y / Screen.height - 1f) * k, p.z);
	}

	public Vector3 ScreenToWorldPoint(Vector3 position) {
		return transform.position + transform.rotation * View(position);
	}

	public Ray ScreenPointToRay(Vector3 position) {
		Vector3 d = transform.rotation * View(new Vector3(position.x, position.y, 1f));
		return new Ray(transform.position + d * nearClipPlane, d.normalized);
	}

	public Vector3 WorldToScreenPoint(Vector3 position) {
		Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
		float k = TanHalf * v.z;
		return new Vector3((v.x / (k * aspect) + 1f) * 0.5f * Screen.width, (v.y / k + 1f) * 0.5f * Screen.height, v.z);
	}
}
}
