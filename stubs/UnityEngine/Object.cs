// Stand-in for the Unity engine, headless: Object (names, lifetime, cloning, finding).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {

public enum HideFlags { HideAndDontSave = 13 }

public class Object {
	string nameField = "";
	public HideFlags hideFlags;
	internal bool destroyed;

	public virtual string name { get { return nameField; } set { nameField = value; } }

	public override string ToString () { return name + " (" + GetType().FullName + ")"; }

	public static implicit operator bool (Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
	public static bool operator == (Object a, Object b) {
		bool an = !a, bn = !b;
		return an || bn ? an && bn : ReferenceEquals(a, b);
	}
	public static bool operator != (Object a, Object b) { return !(a == b); }

	public static Object Instantiate (Object original) {
		Transform t = original is GameObject ? ((GameObject)original).transform : ((Component)original).transform;
		return Instantiate(original, t.position, t.rotation);
	}
	public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
		var src = original as GameObject ?? ((Component)original).gameObject;
		Engine.BeginBatch();
		var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
		var pairs = new List<Component>();
		GameObject root = CloneObject(src, map, pairs);
		foreach (Component c in pairs) CopyFields(c, (Component)map[c], map);
		root.transform.parentField = null;
		root.name = src.name + "(Clone)";
		root.transform.localPosition = position;
		root.transform.localRotation = rotation;
		Engine.EndBatch();
		return (Object)map[original];
	}

	public static void Destroy (Object obj) { Destroy(obj, 0f); }
	public static void Destroy (Object obj, float t) { if (obj) Engine.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
	public static void DestroyObject (Object obj) { Destroy(obj, 0f); }
	public static void DestroyImmediate (Object obj) { Engine.DestroyNow(obj); }

	public static Object FindObjectOfType (Type type) {
		Object[] all = FindObjectsOfType(type);
		return all.Length > 0 ? all[0] : null;
	}
	public static Object[] FindObjectsOfType (Type type) {
		var found = new List<Object>();
		foreach (GameObject go in Engine.objects) {
			if (go.destroyed || !go.activeInHierarchy) continue;
			if (type.IsInstanceOfType(go)) found.Add(go);
			foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
		}
		Array a = Array.CreateInstance(type, found.Count);
		for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
		return (Object[])a;
	}


	// Cloning: new objects and components, then fields copied with references into the copy re-pointed.
	static GameObject CloneObject (GameObject src, Dictionary<object, object> map, List<Component> pairs) {
		var go = new GameObject(src.name);
		go.tag = src.tag;
		go.layer = src.layer;
		go.activeSelf = src.activeSelf;
		map[src] = go;
		foreach (Component c in src.components) {
			Component n = c is Transform ? go.transform : go.Attach(c.GetType());
			var b = c as Behaviour;
			if (b != null) ((Behaviour)n).enabledField = b.enabledField;
			map[c] = n;
			pairs.Add(c);
		}
		foreach (Transform child in src.transform.children) CloneObject(child.gameObject, map, pairs);
		return go;
	}

	static void CopyFields (object src, object dst, Dictionary<object, object> map) {
		for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
			bool engine = t.Assembly == typeof(Object).Assembly;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (!engine && (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Saved(f.FieldType))) continue;
				f.SetValue(dst, CopyValue(f.GetValue(src), map));
			}
		}
	}

	static bool Saved (Type t) {
		if (t.IsArray) return t.GetArrayRank() == 1 && Saved(t.GetElementType());
		if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Saved(t.GetGenericArguments()[0]);
		return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
			|| (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t));
	}

	static object CopyValue (object v, Dictionary<object, object> map) {
		// A null field stays null in the clone here; Unity gives a field of a serializable class
		// type a new default instance instead.
		if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return v;
		object m;
		if (v is Object) return map.TryGetValue(v, out m) ? m : v;
		Type t = v.GetType();
		var arr = v as Array;
		if (arr != null) {
			if (arr.Rank > 1) return arr.Clone();
			Array a = Array.CreateInstance(t.GetElementType(), arr.Length);
			for (int i = 0; i < arr.Length; i++) a.SetValue(CopyValue(arr.GetValue(i), map), i);
			return a;
		}
		var list = v as IList;
		if (list != null && t.IsGenericType) {
			var l = (IList)Activator.CreateInstance(t);
			foreach (object o in list) l.Add(CopyValue(o, map));
			return l;
		}
		var dict = v as IDictionary;
		if (dict != null && t.IsGenericType) {
			var d = (IDictionary)Activator.CreateInstance(t);
			foreach (DictionaryEntry e in dict) d[e.Key] = CopyValue(e.Value, map);
			return d;
		}
		if (t.Assembly == typeof(Object).Assembly || (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)) {
			object n = RuntimeHelpers.GetUninitializedObject(t);
			// For a serializable class every field is copied, private and NonSerialized ones too,
			// unlike Unity, which carries over only the serialized fields of a nested class.
			for (Type b = t; b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(n, CopyValue(f.GetValue(v), map));
			return n;
		}
		return v;
	}
}

}
