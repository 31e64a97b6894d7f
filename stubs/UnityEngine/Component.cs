// Stand-in for Unity's Component (headless engine stand-in): a part of a GameObject; its
// name, tag, shortcuts, GetComponent and messages are those of its object.
using System;

namespace UnityEngine {

public class Component : Object {
	internal GameObject go;

	public GameObject gameObject => go;
	public Transform transform => go.transform;
	public override string name { get => go.name; set => go.name = value; }
	public string tag { get => go.tag; set => go.tag = value; }
	public Renderer renderer => go.renderer;
	public Collider collider => go.collider;
	public Camera camera => go.camera;
	public Rigidbody rigidbody => go.rigidbody;

	public Component GetComponent(Type type) => go.GetComponent(type);
	public Component GetComponent(string type) => go.GetComponent(type);
	public T GetComponent<T>() where T : Component => go.GetComponent<T>();
	public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
	public T GetComponentInChildren<T>() where T : Component => go.GetComponentInChildren<T>();
	public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component => go.GetComponentsInChildren<T>(includeInactive);

	public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
		go.SendMessage(methodName, value, options);
	public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
	public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
		go.BroadcastMessage(methodName, parameter, options);
	public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);
}
}
