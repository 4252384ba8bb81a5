// Stand-in for the Unity engine, headless: the hosting API (levels, assets, the frame loop) and script messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public static class Engine {
	internal static List<GameObject> objects = new List<GameObject>();
	internal static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
	internal static List<MonoBehaviour> starts = new List<MonoBehaviour>();
	internal static List<Coroutine> coroutines = new List<Coroutine>();
	internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
	internal static List<AsyncOperation> loads = new List<AsyncOperation>();
	internal static int frame;
	static int batch, assetDepth;
	static List<GameObject> fresh = new List<GameObject>();
	static Dictionary<string, Action> levels = new Dictionary<string, Action>();
	static Dictionary<string, Object> assets = new Dictionary<string, Object>();
	static Dictionary<string, Type> types = new Dictionary<string, Type>();
	static Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

	public static event Action<string> LevelOpened;

	public static IEnumerable<GameObject> SceneObjects { get { return objects.Where(o => !o.destroyed).ToList(); } }

	public static void RegisterLevel (string name, Action build) { levels[name] = build; }

	public static void RegisterAsset (string path, Func<Object> build) {
		assetDepth++;
		try { assets[path] = build(); } finally { assetDepth--; }
	}
	internal static Object Asset (string path) {
		Object o;
		return assets.TryGetValue(path, out o) ? o : null;
	}

	public static void SetLayerName (int layer, string name) { LayerMask.names[layer] = name; }

	public static void LoadLevel (string name) {
		Action build;
		if (!levels.TryGetValue(name, out build)) throw new ArgumentException("Level '" + name + "' is not registered");
		while (objects.Count > 0) DestroyNow(objects[0]);
		scripts.Clear();
		starts.Clear();
		coroutines.Clear();
		destroys.Clear();
		loads.Clear();
		Application.loadedLevelName = name;
		BeginBatch();
		try { build(); } finally { EndBatch(); }
		if (LevelOpened != null) LevelOpened(name);
	}

	public static void Reset () {
		objects.Clear(); scripts.Clear(); starts.Clear(); coroutines.Clear(); destroys.Clear(); loads.Clear(); fresh.Clear();
		levels.Clear(); assets.Clear();
		frame = 0; batch = 0; assetDepth = 0;
		LevelOpened = null;
		Input.Clear();
		Physics.Reset();
		Random.Seed(12345);
		Application.quitRequested = false;
		Application.loadedLevelName = "";
		Array.Clear(LayerMask.names, 0, 32);
		LayerMask.names[0] = "Default";
	}

	public static void RunFrame () {
		frame++;
		Input.Edges();
		RunStarts();
		// Exactly one FixedUpdate and one physics step of Time.fixedDeltaTime run each frame,
		// whereas Unity runs as many fixed steps as the elapsed time calls for, possibly none.
		Send("FixedUpdate");
		Physics.Step(Time.fixedDeltaTime);
		Resume(c => c.wait is WaitForFixedUpdate);
		RunStarts();
		foreach (GameObject go in objects.ToArray()) {
			if (go.destroyed || !go.ready || !go.activeInHierarchy) continue;
			foreach (Component c in go.components.ToArray()) {
				var b = c as Behaviour;
				if (!(c is MonoBehaviour) && !c.destroyed && (b is null || b.enabledField)) c.EngineTick();
			}
		}
		Send("Update");
		Resume(c => c.waitFrame < frame && (c.wait is WaitForSeconds ? Time.time >= c.until - 1e-4f
			: c.wait is Coroutine ? ((Coroutine)c.wait).done : c.wait is AsyncOperation ? ((AsyncOperation)c.wait).isDone
			: !(c.wait is WaitForFixedUpdate || c.wait is WaitForEndOfFrame)));
		Send("LateUpdate");
		Camera.UpdateVisibility();
		Resume(c => c.wait is WaitForEndOfFrame);
		Predicate<KeyValuePair<Object, float>> due = d => d.Value <= Time.time + 1e-4f;
		while (destroys.Exists(due)) {
			var now = destroys.FindAll(due);
			destroys.RemoveAll(due);
			foreach (var d in now) DestroyNow(d.Key);
		}
		AsyncOperation op = loads.FirstOrDefault();
		if (op != null && op.allowSceneActivation && op.frame < frame) {
			LoadLevel(op.level);
			op.isDone = true;
		}
	}

	// Start for each script enabled or made since the last pass, those that these Starts make included.
	static void RunStarts () {
		while (starts.Count > 0) {
			MonoBehaviour[] s = starts.ToArray();
			starts.Clear();
			foreach (MonoBehaviour b in s)
				if (b.live && !b.started) { b.started = true; Call(b, "Start", null); }
		}
	}

	static void Send (string message) {
		foreach (MonoBehaviour b in scripts.ToArray())
			if (b.live && b.started) Call(b, message, null);
	}

	// Objects and their lifetime.
	internal static void Register (GameObject go) {
		if (assetDepth > 0) { go.asset = true; return; }
		objects.Add(go);
		if (batch > 0) fresh.Add(go); else go.ready = true;
	}
	internal static void BeginBatch () { batch++; }
	internal static void EndBatch () {
		if (--batch > 0) return;
		GameObject[] made = fresh.ToArray();
		fresh.Clear();
		foreach (GameObject go in made) go.ready = true;
		foreach (GameObject go in made)
			if (!go.destroyed && go.activeInHierarchy)
				foreach (Component c in go.components.ToArray()) Refresh(c);
	}

	internal static void Refresh (Component c) {
		GameObject go = c.gameObject;
		var mb = c as MonoBehaviour;
		if (mb is object && !mb.awoken && go.ready && !c.destroyed && go.activeInHierarchy) {
			mb.awoken = true;
			Call(mb, "Awake", null);
		}
		var b = c as Behaviour;
		if (b is null) return;
		bool want = go.ready && !c.destroyed && b.enabledField && go.activeInHierarchy;
		if (want == b.live) return;
		b.live = want;
		if (mb is null) return;
		if (want && !mb.started) starts.Add(mb);
		Call(mb, want ? "OnEnable" : "OnDisable", null);
	}

	internal static void ActiveChanged (GameObject go) {
		bool on = go.activeInHierarchy;
		foreach (Component c in go.components.ToArray()) {
			Refresh(c);
			if (!on && c is MonoBehaviour) StopAll((MonoBehaviour)c);
		}
		foreach (Transform ch in go.transform.children.ToArray())
			if (ch.gameObject.activeSelf) ActiveChanged(ch.gameObject);
	}

	/// <summary>
	/// Tears the object down at once; components get OnDisable through Refresh, but unlike Unity no
	/// OnDestroy message is sent to the scripts destroyed here.
	/// </summary>
	internal static void DestroyNow (Object o) {
		if (!o) return;
		var go = o as GameObject;
		var c = o as Component;
		if (go is object) {
			foreach (Transform ch in go.transform.children.ToArray()) DestroyNow(ch.gameObject);
			foreach (Component k in go.components.ToArray()) if (!(k is Transform)) DestroyNow(k);
			Transform p = go.transform.parentField;
			if (p is object) p.children.Remove(go.transform);
			go.transform.destroyed = true;
			objects.Remove(go);
		} else if (c is Transform) {
			return;
		} else if (c is object) {
			c.destroyed = true;
			Refresh(c);
			var mb = c as MonoBehaviour;
			if (mb is object) { StopAll(mb); scripts.Remove(mb); }
			c.gameObject.components.Remove(c);
		}
		o.destroyed = true;
	}

	// Messages by reflection (private ones too).
	internal static Type FindType (string name) {
		Type t;
		if (!types.TryGetValue(name, out t)) {
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				if ((t = a.GetType(name)) != null) break;
			types[name] = t;
		}
		return t;
	}

	static MethodInfo Method (Type type, string name) {
		Dictionary<string, MethodInfo> m;
		if (!methods.TryGetValue(type, out m)) methods[type] = m = new Dictionary<string, MethodInfo>();
		MethodInfo found;
		if (m.TryGetValue(name, out found)) return found;
		for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
			found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
		return m[name] = found;
	}

	internal static void Call (MonoBehaviour b, string name, object arg) {
		MethodInfo m = Method(b.GetType(), name);
		if (m == null) return;
		try {
			object r = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null);
			if (r is IEnumerator) b.StartCoroutine((IEnumerator)r);
		} catch (Exception x) {
			Console.Out.WriteLine(x);
		}
	}

	// Coroutines.
	internal static void Step (Coroutine c) {
		bool more;
		try { more = c.routine.MoveNext(); } catch (Exception x) { Console.Out.WriteLine(x); more = false; }
		if (c.done) return;
		if (!more) { Stop(c); return; }
		object y = c.routine.Current;
		c.waitFrame = frame;
		var w = y as WaitForSeconds;
		if (w != null) c.until = Time.time + w.seconds;
		var e = y as IEnumerator;
		if (e != null) y = c.owner.StartCoroutine(e);
		c.wait = y;
		var child = y as Coroutine;
		if (child != null && !child.done) child.waiters.Add(c);
	}

	internal static void Stop (Coroutine c) {
		if (c.done) return;
		c.done = true;
		coroutines.Remove(c);
		foreach (Coroutine w in c.waiters) if (w.wait == c && !w.done) Step(w);
	}

	internal static void StopAll (MonoBehaviour b) {
		foreach (Coroutine c in coroutines.ToArray()) if (ReferenceEquals(c.owner, b)) { c.waiters.Clear(); Stop(c); }
	}

	static void Resume (Func<Coroutine, bool> ready) {
		foreach (Coroutine c in coroutines.Where(ready).ToArray()) if (!c.done) Step(c);
	}
}

}
