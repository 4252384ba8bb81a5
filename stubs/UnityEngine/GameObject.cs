// Stand-in for the Unity engine, headless: GameObject (components, activity, tags, layers, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine {

public sealed class GameObject : Object {
	internal List<Component> components = new List<Component>();
	internal bool asset, ready;
	/// <summary>
	/// Any string is taken as a tag here, unlike Unity, which throws when the tag is not defined in
	/// its tag list.
	/// </summary>
	public string tag = "Untagged";
	public int layer;
	public bool activeSelf { get; internal set; }
	public Transform transform { get; private set; }

	public GameObject (string name) {
		this.name = name;
		activeSelf = true;
		transform = new Transform();
		transform.gameObject = this;
		components.Add(transform);
		Engine.Register(this);
	}
	public GameObject (string name, params Type[] types) : this(name) {
		foreach (Type t in types) AddComponent(t);
	}

	public GameObject gameObject { get { return this; } }
	public bool activeInHierarchy {
		get { return activeSelf && (transform.parentField is null || transform.parentField.gameObject.activeInHierarchy); }
	}

	public void SetActive (bool value) {
		if (activeSelf == value) return;
		bool was = activeInHierarchy;
		activeSelf = value;
		if (was != activeInHierarchy) Engine.ActiveChanged(this);
	}
	public void SetActiveRecursively (bool state) {
		foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
		SetActive(state);
	}

	/// <summary>
	/// Only a whole-name match is found here; Unity also reads a name with slashes as a path down
	/// the hierarchy.
	/// </summary>
	public static GameObject Find (string name) {
		foreach (GameObject go in Engine.objects)
			if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
		return null;
	}

	internal Component Attach (Type t) {
		var c = (Component)Activator.CreateInstance(t, true);
		c.gameObject = this;
		components.Add(c);
		if (c is MonoBehaviour && !asset) Engine.scripts.Add((MonoBehaviour)c);
		return c;
	}

	public Component AddComponent (Type t) {
		foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
			if (!r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
		Component c = Attach(t);
		Engine.Refresh(c);
		return c;
	}
	public T AddComponent<T> () where T : Component { return (T)AddComponent(typeof(T)); }
	public Component AddComponent (string className) { return AddComponent(Engine.FindType(className)); }

	public Component GetComponent (Type t) {
		foreach (Component c in components) if (t.IsInstanceOfType(c)) return c;
		return null;
	}
	public T GetComponent<T> () where T : Component { return (T)GetComponent(typeof(T)); }
	public Component[] GetComponents (Type t) { return Collect(t, false); }
	public T[] GetComponents<T> () where T : Component { return (T[])GetComponents(typeof(T)); }
	public Component GetComponentInChildren (Type t) {
		Component[] all = Collect(t, true);
		return all.Length > 0 ? all[0] : null;
	}
	public T GetComponentInChildren<T> () where T : Component { return (T)GetComponentInChildren(typeof(T)); }
	public Component[] GetComponentsInChildren (Type t) { return Collect(t, true); }
	public T[] GetComponentsInChildren<T> () where T : Component { return (T[])GetComponentsInChildren(typeof(T)); }

	Component[] Collect (Type t, bool children) {
		var found = new List<Component>();
		Gather(t, children, !children, found);
		Array a = Array.CreateInstance(t, found.Count);
		for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
		return (Component[])a;
	}
	void Gather (Type t, bool children, bool inactive, List<Component> found) {
		if (!inactive && !activeInHierarchy) return;
		foreach (Component c in components) if (t.IsInstanceOfType(c)) found.Add(c);
		if (children) foreach (Transform ch in transform.children) ch.gameObject.Gather(t, true, inactive, found);
	}

	public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	public Collider collider { get { return GetComponent<Collider>(); } }
	public Renderer renderer { get { return GetComponent<Renderer>(); } }
	public Animation animation { get { return GetComponent<Animation>(); } }
	public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
	public AudioSource audio { get { return GetComponent<AudioSource>(); } }

	public void SendMessage (string methodName, object value) {
		if (!activeInHierarchy) return;
		foreach (Component c in components.ToArray())
			if (c is MonoBehaviour) Engine.Call((MonoBehaviour)c, methodName, value);
	}
	public void BroadcastMessage (string methodName, object parameter) {
		SendMessage(methodName, parameter);
		foreach (Transform ch in transform.children.ToArray()) ch.gameObject.BroadcastMessage(methodName, parameter);
	}
	internal void SendEngineMessage (string name, object arg) {
		if (!ready || !activeInHierarchy) return;
		foreach (Component c in components.ToArray()) {
			var b = c as MonoBehaviour;
			if (b != null && b.live) Engine.Call(b, name, arg);
		}
	}
}

}
