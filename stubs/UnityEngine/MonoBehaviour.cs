// Stand-in for Unity's Behaviour and MonoBehaviour with coroutines and their yield instructions (headless engine
// stand-in). The frame loop that runs the scripts and resumes the coroutines is in Engine.cs.
using System;
using System.Collections;

namespace UnityEngine {

public class YieldInstruction { }
public sealed class WaitForEndOfFrame : YieldInstruction { }
public sealed class WaitForSeconds : YieldInstruction {
	internal readonly float seconds;
	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}
// a running coroutine: what it waits for, and since when
public sealed class Coroutine : YieldInstruction {
	internal MonoBehaviour owner;
	internal IEnumerator routine;
	internal bool done;
	internal object wait;
	internal int frame;
	internal float until;
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute { }

public class Behaviour : Component {
	bool on = true;
	public bool enabled {
		get => on;
		set {
			if (on == value) return;
			on = value;
			if (this is MonoBehaviour m && m.awoken && Engine.Live(go)) Engine.Invoke(m, value ? "OnEnable" : "OnDisable", null);
		}
	}
}

public class MonoBehaviour : Behaviour {
	[NonSerialized] internal bool awoken, started;

	public Coroutine StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
	public Coroutine StartCoroutine(string methodName, object value = null) {
		var m = Engine.Method(GetType(), methodName, value != null);
		if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}
		return Engine.Run(this, (IEnumerator)Engine.Call(this, m, value));
	}
	public static void print(object message) => Debug.Log(message);
}
}
