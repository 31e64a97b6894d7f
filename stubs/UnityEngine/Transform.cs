// Stand-in for Unity's Transform (headless engine stand-in): local position, rotation and
// scale under a parent, the world pose derived from them, children in order, Find by name or path.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

public class Transform : Component, IEnumerable {
	internal Transform par;
	internal readonly List<Transform> kids = new List<Transform>();

	public Vector3 localPosition { get; set; }
	public Quaternion localRotation { get; set; } = Quaternion.identity;
	public Vector3 localScale { get; set; } = Vector3.one;

	public Vector3 position {
		get => par is null ? localPosition : par.TransformPoint(localPosition);
		set => localPosition = par is null ? value : par.InverseTransformPoint(value);
	}
	public Quaternion rotation {
		get => par is null ? localRotation : par.rotation * localRotation;
		set => localRotation = par is null ? value : Quaternion.Inverse(par.rotation) * value;
	}
	public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
	public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
	/// <summary>
	/// The scales are multiplied axis by axis with rotation ignored, whereas Unity's lossyScale can
	/// differ when a child is rotated under a parent with non-uniform scale.
	/// </summary>
	public Vector3 lossyScale => par is null ? localScale : Vector3.Scale(par.lossyScale, localScale);
	public Vector3 up => rotation * Vector3.up;

	public Vector3 TransformPoint(Vector3 p) {
		Vector3 q = localPosition + localRotation * Vector3.Scale(localScale, p);
		return par is null ? q : par.TransformPoint(q);
	}
	public Vector3 InverseTransformPoint(Vector3 p) {
		Vector3 q = Quaternion.Inverse(localRotation) * ((par is null ? p : par.InverseTransformPoint(p)) - localPosition);
		Vector3 s = localScale;
		return new Vector3(s.x == 0 ? 0 : q.x / s.x, s.y == 0 ? 0 : q.y / s.y, s.z == 0 ? 0 : q.z / s.z);
	}

	public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) {
		if (relativeTo == Space.World) rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		else localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
	}
	public void LookAt(Transform target) => LookAt(target.position);
	public void LookAt(Vector3 worldPosition) {
		Vector3 d = worldPosition - position;
		if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, Vector3.up);
	}

	public Transform root => par is null ? this : par.root;
	// setting the parent keeps the world position, rotation and (as far as it goes) scale
	public Transform parent {
		get => par;
		set {
			for (Transform t = value; !(t is null); t = t.par) if (ReferenceEquals(t, this)) return;
			if (ReferenceEquals(value, par)) return;
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			Engine.Change(gameObject, () => {
				par?.kids.Remove(this);
				par = value;
				value?.kids.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = par is null ? Vector3.one : par.lossyScale;
				localScale = new Vector3(ps.x == 0 ? s.x : s.x / ps.x, ps.y == 0 ? s.y : s.y / ps.y, ps.z == 0 ? s.z : s.z / ps.z);
			});
		}
	}

	public void DetachChildren() { foreach (Transform k in kids.ToArray()) k.parent = null; }
	public int childCount => kids.Count;
	public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
	// a child by name, or a path of names below this one ("a/b"); inactive children are found too
	public Transform Find(string name) {
		Transform t = this;
		foreach (string part in name.Split('/')) if ((t = t.kids.FirstOrDefault(k => k.name == part)) is null) return null;
		return t;
	}
	public Transform FindChild(string name) => Find(name);
}
}
