// Stand-in for Unity's Object (headless engine stand-in): names, instance ids, a destroyed
// object equals null, Instantiate copies a GameObject hierarchy with its components and serialized fields (references
// into the copied hierarchy point at the copies), Destroy at the end of the frame, Find over the live scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

public class Object {
	internal static int lastId;
	internal int id = ++lastId;
	internal bool destroyed;
	string objName = "";

	public virtual string name { get => objName; set => objName = value; }
	public int GetInstanceID() => id;
	public override string ToString() => name + " (" + GetType().FullName + ")";

	static bool Dead(Object o) => (object)o == null || o.destroyed;
	public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
	public static bool operator !=(Object a, Object b) => !(a == b);
	public static implicit operator bool(Object o) => !Dead(o);

	public static Object Instantiate(Object original) => Copy(original, false, default, default);
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Copy(original, true, position, rotation);

	public static void Destroy(Object obj) => Destroy(obj, 0f);
	public static void Destroy(Object obj, float t) { if (!Dead(obj)) Engine.pendingDestroy.Add((obj, Time.time + t)); }
	public static void DestroyImmediate(Object obj) => Engine.Kill(obj);
	public static void DontDestroyOnLoad(Object target) {
		GameObject g = target as GameObject ?? (target as Component)?.gameObject;
		if (!Dead(g)) g.transform.root.gameObject.keep = true;
	}

	public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
	// the live scene's objects and components of that type, as an array of that element type (castable to T[])
	public static Object[] FindObjectsOfType(Type type) {
		var found = new List<Object>();
		foreach (GameObject g in Engine.objects) {
			if (!Engine.Live(g)) continue;
			if (type.IsInstanceOfType(g)) found.Add(g);
			foreach (Component c in g.components) if (type.IsInstanceOfType(c)) found.Add(c);
		}
		Array a = Array.CreateInstance(type, found.Count);
		for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
		return (Object[])a;
	}

	static readonly Assembly engine = typeof(Object).Assembly;

	static Object Copy(Object original, bool place, Vector3 position, Quaternion rotation) {
		if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
		GameObject src = original as GameObject ?? (original as Component)?.gameObject;
		if (src == null) {
			// An Object that is neither a GameObject nor a Component is cloned field by field
			// here, so reference fields stay shared with the original; Unity copies such an object
			// through serialization instead.
			Object o = (Object)original.MemberwiseClone();
			o.id = ++lastId;
			o.name = original.name + "(Clone)";
			return o;
		}
		var map = new Dictionary<Object, Object>();
		GameObject root = CopyObject(src, null, map);
		foreach (var pair in map)
			if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map);
		root.name = src.name + "(Clone)";
		root.transform.position = place ? position : src.transform.position;
		root.transform.rotation = place ? rotation : src.transform.rotation;
		if (!Engine.building) Engine.Change(root, () => { });
		return map[original];
	}

	// the objects and empty components of the copy; the map takes each original to its copy
	static GameObject CopyObject(GameObject s, Transform parent, Dictionary<Object, Object> map) {
		var g = new GameObject(s.name) { tag = s.tag, self = s.self };
		Transform st = s.transform, t = g.transform;
		map[s] = g; map[st] = t;
		if (parent != null) { t.par = parent; parent.kids.Add(t); }
		t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
		foreach (Component c in s.components)
			if (!(c is Transform)) { var n = (Component)Activator.CreateInstance(c.GetType(), true); g.Attach(n); map[c] = n; }
		foreach (Transform k in st.kids) CopyObject(k.gameObject, t, map);
		return g;
	}

	// Stand-in components (this assembly) copy all their fields; scripts their serialized ones (public or
	// [SerializeField], of a serializable type); other fields keep their initial values.
	static void CopyFields(object s, object d, Type type, Dictionary<Object, Object> map) {
		for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType) {
			bool own = t.Assembly == engine;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
				if (!own && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serialized(f.FieldType))) continue;
				f.SetValue(d, CopyValue(f.GetValue(s), map));
			}
		}
	}

	static bool Serialized(Type t) {
		// Arrays and lists whose elements are themselves arrays or lists pass this check and get
		// copied. Unity does not serialize nested containers, so in a Unity clone those fields
		// keep their initial values.
		if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
		if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]);
		return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Assembly == engine || typeof(Object).IsAssignableFrom(t)
			|| t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
	}

	static object CopyValue(object v, Dictionary<Object, Object> map) {
		// A null field of a serializable class type stays null in the copy; Unity's serializer
		// puts a new instance of that class in such a field instead.
		if (v == null || v is string) return v;
		if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
		Type t = v.GetType();
		if (v is Array a) {
			Array r = Array.CreateInstance(t.GetElementType(), a.Length);
			for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
			return r;
		}
		if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
			var r = (IList)Activator.CreateInstance(t);
			foreach (object x in (IList)v) r.Add(CopyValue(x, map));
			return r;
		}
		if (t.IsValueType || !Serialized(t)) return v;
		object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
			? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		CopyFields(v, n, t, map);
		return n;
	}
}
}
