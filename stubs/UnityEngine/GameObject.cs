// Stand-in for Unity's GameObject (headless engine stand-in): a named, tagged object of the
// scene holding its components (a Transform first); active state, AddComponent/GetComponent, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

public sealed class GameObject : Object {
	internal readonly List<Component> components = new List<Component>();
	internal bool self = true, prefab, keep;   // own active flag, a prefab asset, kept across level loads

	public GameObject() : this("New Game Object") { }
	public GameObject(string name) {
		this.name = name;
		Engine.objects.Add(this);
		Attach(new Transform());
	}
	public GameObject(string name, params Type[] components) : this(name) {
		foreach (Type t in components) AddComponent(t);
	}

	public Transform transform => (Transform)components[0];
	/// <summary>
	/// Any string is accepted as a tag in this stub, while Unity throws a UnityException when the
	/// tag is not defined in its tag manager.
	/// </summary>
	public string tag { get; set; } = "Untagged";
	// Unity 4: reads as active in the hierarchy, sets the object's own flag
	public bool active {
		get => Engine.Active(this);
		set { if (self != value) Engine.Change(this, () => self = value); }
	}

	internal void Attach(Component c) {
		c.go = this;
		components.Add(c);
		if (c is MonoBehaviour m) Engine.scripts.Add(m);
	}

	public Component AddComponent(Type componentType) {
		var c = (Component)Activator.CreateInstance(componentType, true);
		Attach(c);
		if (c is MonoBehaviour m && !Engine.building && Engine.Live(this)) Engine.Wake(m);
		return c;
	}
	public Component AddComponent(string className) {
		Type t = Engine.FindType(className);
		if (t != null) return AddComponent(t);
		Debug.LogError("Can't add component because class '" + className + "' doesn't exist!");
		return null;
	}
	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

	public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
	public Component GetComponent(string type) => components.FirstOrDefault(c => Engine.Named(c.GetType(), type));
	public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
	public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

	// self first, then the children depth first; only active objects unless includeInactive
	IEnumerable<Component> InChildren(Type type, bool includeInactive) =>
		(includeInactive || Engine.Active(this) ? Engine.Tree(this, !includeInactive) : Enumerable.Empty<GameObject>())
			.SelectMany(g => g.components).Where(type.IsInstanceOfType);
	public Component GetComponentInChildren(Type type) => InChildren(type, false).FirstOrDefault();
	public T GetComponentInChildren<T>() where T : Component => (T)GetComponentInChildren(typeof(T));
	public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) {
		List<Component> l = InChildren(type, includeInactive).ToList();
		var a = (Component[])Array.CreateInstance(type, l.Count);
		l.CopyTo(a);
		return a;
	}
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component =>
		InChildren(typeof(T), includeInactive).Cast<T>().ToArray();

	public Renderer renderer => GetComponent<Renderer>();
	public Collider collider => GetComponent<Collider>();
	public Camera camera => GetComponent<Camera>();
	public Rigidbody rigidbody => GetComponent<Rigidbody>();

	public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
		Engine.Send(new[] { this }, methodName, value, options);
	public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
	public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
		Engine.Send(Engine.Tree(this, true), methodName, parameter, options);
	public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);

	// a name, or a path of names ("Cube/1"; a leading '/' asks for a root object)
	public static GameObject Find(string name) {
		string[] path = name.TrimStart('/').Split('/');
		foreach (GameObject g in Engine.objects) {
			if (!Engine.Live(g)) continue;
			Transform t = g.transform;
			int i = path.Length - 1;
			for (; i >= 0 && !(t is null) && t.name == path[i]; i--) t = t.par;
			if (i < 0 && (!name.StartsWith("/") || t is null)) return g;
		}
		return null;
	}
	/// <summary>
	/// A tag that is not defined gives an empty array in this stub, while Unity throws a
	/// UnityException for it.
	/// </summary>
	public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.tag == tag && Engine.Live(g)).ToArray();
}
}
