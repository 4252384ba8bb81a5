// Stand-in for the Unity engine, headless: Component, Behaviour and MonoBehaviour.
using System.Collections;

namespace UnityEngine {

public class Component : Object {
	public GameObject gameObject { get; internal set; }
	public Transform transform { get { return gameObject.transform; } }
	public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
	public string tag { get { return gameObject.tag; } }
	public bool CompareTag (string tag) { return gameObject.tag == tag; }

	internal virtual void EngineTick () {}

	public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }
	public T GetComponentInChildren<T> () where T : Component { return gameObject.GetComponentInChildren<T>(); }
	public T[] GetComponentsInChildren<T> () where T : Component { return gameObject.GetComponentsInChildren<T>(); }

	public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
	public Collider collider { get { return gameObject.collider; } }
	public Renderer renderer { get { return gameObject.renderer; } }
	public Animation animation { get { return gameObject.animation; } }
	public AudioSource audio { get { return gameObject.audio; } }

	public void BroadcastMessage (string methodName, object parameter) { gameObject.BroadcastMessage(methodName, parameter); }
}

public class Behaviour : Component {
	internal bool enabledField = true, live;
	public bool enabled {
		get { return enabledField; }
		set { if (enabledField == value) return; enabledField = value; Engine.Refresh(this); }
	}
}

public class MonoBehaviour : Behaviour {
	internal bool awoken, started;

	public Coroutine StartCoroutine (IEnumerator routine) {
		if (!gameObject.activeInHierarchy) {
			Debug.LogWarning("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
			return null;
		}
		var c = new Coroutine { owner = this, routine = routine };
		Engine.coroutines.Add(c);
		Engine.Step(c);
		return c;
	}
	/// <summary>
	/// Stops any of this script's coroutines whose iterator method has that name, however it was
	/// started; Unity's string overload stops only those started by name.
	/// </summary>
	public void StopCoroutine (string methodName) {
		foreach (Coroutine c in Engine.coroutines.ToArray())
			if (c.owner == this && c.Name == methodName) Engine.Stop(c);
	}
	public void StopAllCoroutines () { Engine.StopAll(this); }
}

}
