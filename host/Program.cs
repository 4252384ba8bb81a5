/*
 * Runs the game without the editor, as a text-driven loop. Main calls Setup once, then feeds each
 * input line to Run until input ends or Run reports a quit. An exception from any one command is
 * printed and the loop goes on. Setup resets the engine, restores the game's static fields to
 * their first-run values, names the layers that Kit's constants stand for, registers every builder
 * and opens Opening. Show prints the active scene tree with the public state of the game's own
 * components.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The start: plays the engine's part. Builds the levels, runs the frames and feeds the pads from typed commands.
public static class Program {
	public static void Main () {
		Setup();
		string line;
		while ((line = Console.ReadLine()) != null) {
			try {
				if (!Run(line))
					break;
			} catch (Exception e) {
				Console.WriteLine("error: " + e.Message);
			}
		}
	}

	// The game's static fields as they were before it first ran; a later Setup puts them back, as a fresh start would.
	static Dictionary<FieldInfo, object> statics;

	public static void Setup () {
		Engine.Reset();
		// The first call records every settable static field in the game assembly, skipping
		// constants, readonly fields and open generic types. Later calls write copies back, so a
		// restored list is not the one the snapshot keeps.
		if (statics == null)
			statics = typeof(GlobalSettings).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
				.SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly))
				.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => Copy(f.GetValue(null)));
		else
			foreach (KeyValuePair<FieldInfo, object> f in statics)
				f.Key.SetValue(null, Copy(f.Value));
		// Searches upward first from the program's directory, then from the working directory.
		// dataPath is null if neither finds src/Resources/Stats.
		Application.dataPath = FindSrc(AppContext.BaseDirectory) ?? FindSrc(Directory.GetCurrentDirectory());
		Engine.SetLayerName(8, "Building");
		Engine.SetLayerName(9, "Player");
		Engine.SetLayerName(10, "rubble");
		Engine.SetLayerName(11, "ground");
		Engine.SetLayerName(12, "car");
		Engine.SetLayerName(13, "helicopter");
		// Removing before adding keeps exactly one PrintLevel handler, however many times Setup
		// runs.
		Engine.LevelOpened -= PrintLevel;
		Engine.LevelOpened += PrintLevel;
		Menus.Register();
		Prefabs.Register();
		City.Register();
		// Opening is loaded only after every builder is registered.
		Engine.LoadLevel("Opening");
	}

	static object Copy (object v) {
		// Array.Clone is shallow: a new array holding the same elements.
		if (v is Array)
			return ((Array)v).Clone();
		// A System.Collections.Generic collection is rebuilt through its copying constructor, as
		// List<T>(IEnumerable<T>) is. Any other value is returned as it is.
		return v != null && v.GetType().Namespace == "System.Collections.Generic" ? Activator.CreateInstance(v.GetType(), v) : v;
	}

	static string FindSrc (string dir) {
		// From /a/b/bin it checks /a/b/bin/src, then /a/b/src, up to the root, where
		// GetDirectoryName gives null.
		for (; dir != null; dir = Path.GetDirectoryName(dir))
			if (Directory.Exists(Path.Combine(dir, "src", "Resources", "Stats")))
				return Path.Combine(dir, "src");
		return null;
	}

	static void PrintLevel (string name) {
		Console.WriteLine("level " + name);
	}

	// Runs one command; false once the game has quit.
	public static bool Run (string line) {
		// A null separator array splits on any whitespace. Blank lines and lines starting with #
		// do nothing.
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#"))
			return true;
		switch (w[0]) {
		case "frames":
			// The count stops early once a frame requests a quit.
			for (int i = int.Parse(w[1]); i > 0 && !Application.quitRequested; i--)
				Engine.RunFrame();
			break;
		case "press": Input.SetButton(w[1], true); break;
		case "release": Input.SetButton(w[1], false); break;
		case "axis": Input.SetAxis(w[1], float.Parse(w[2])); break;
		case "load": Engine.LoadLevel(w[1]); break;
		case "move":
			// The last three words are the coordinates and the rest is the name. "move Main Camera
			// 1 2 3" moves the first active object named "Main Camera" to (1, 2, 3). First throws
			// when nothing matches, and Main prints the error.
			string name = string.Join(" ", w, 1, w.Length - 4);
			GameObject go = Engine.SceneObjects.First(o => o.activeInHierarchy && o.name == name);
			go.transform.position = new Vector3(float.Parse(w[w.Length - 3]), float.Parse(w[w.Length - 2]), float.Parse(w[w.Length - 1]));
			break;
		case "show": Show(w.Length > 1 ? string.Join(" ", w, 1, w.Length - 1) : ""); break;
		case "quit": Application.Quit(); break;
		default: Console.WriteLine("unknown command: " + w[0]); break;
		}
		// Checked after every command, so a quit requested by game code during frames also ends
		// the loop.
		if (!Application.quitRequested)
			return true;
		Console.WriteLine("quit");
		return false;
	}

	static void Show (string text) {
		Console.WriteLine("level " + Application.loadedLevelName);
		List<GameObject> all = Engine.SceneObjects.Where(o => o.activeInHierarchy).ToList();
		// Printing starts from the active roots; each call then walks its own children.
		foreach (GameObject go in all)
			if (go.transform.parent == null)
				Show(go, all, text, 0);
		foreach (Type t in new[] { typeof(GlobalSettings), typeof(GameLogic), typeof(ThreatAI) })
			Console.WriteLine(t.Name + ":" + Fields(null, t, BindingFlags.Public | BindingFlags.Static));
	}

	static void Show (GameObject go, List<GameObject> all, string text, int depth) {
		// An object whose name lacks the text is not printed, but its children are still searched
		// at the same depth.
		bool shown = go.name.Contains(text);
		if (shown) {
			string pad = new string(' ', 2 * depth);
			Transform p = go.transform.parent;
			// When the parent was not printed, its name goes in front as "parent/child" so the
			// line still shows where the object sits.
			Console.WriteLine(pad + (p != null && !p.name.Contains(text) ? p.name + "/" : "") + go.name + " " + Value(go.transform.position) + Pose(go.transform));
			foreach (Component c in go.GetComponents<Component>())
				if (c != null && c.GetType().Assembly != typeof(GameObject).Assembly)
					Console.WriteLine(pad + "  " + c.GetType().Name + (c is Behaviour && !((Behaviour)c).enabled ? " (off)" : "") + ":"
						+ Fields(c, c.GetType(), BindingFlags.Public | BindingFlags.Instance));
			Renderer r = go.GetComponent<Renderer>();
			if (r != null)
				Console.WriteLine(pad + "  " + r.GetType().Name + (r.enabled ? "" : " (off)") + ": materials=" + Value(r.sharedMaterials));
			MeshFilter mf = go.GetComponent<MeshFilter>();
			if (mf != null && mf.mesh != null)
				Console.WriteLine(pad + "  MeshFilter: mesh size=" + Value(mf.mesh.bounds.size));
			AudioSource au = go.GetComponent<AudioSource>();
			if (au != null)
				Console.WriteLine(pad + "  AudioSource: volume=" + Value(au.volume));
		}
		// Children are found by scanning the whole active list for each printed or searched
		// object.
		foreach (GameObject child in all)
			if (child.transform.parent == go.transform)
				Show(child, all, text, shown ? depth + 1 : depth);
	}

	// how it is turned and scaled, where that is not plain
	static string Pose (Transform t) {
		// Rotation is printed only when its Euler angles are not all zero, and scale only when it
		// is not (1, 1, 1).
		return (t.rotation.eulerAngles == Vector3.zero ? "" : " rot " + Value(t.rotation.eulerAngles)) + (t.localScale == Vector3.one ? "" : " scale " + Value(t.localScale));
	}

	// Public fields and properties, those of the engine's own classes left out.
	static string Fields (object owner, Type t, BindingFlags flags) {
		// Takes public fields and readable properties without indexers, but drops members declared
		// in the engine assembly and those of delegate type.
		return string.Concat(t.GetFields(flags).Cast<MemberInfo>().Concat(t.GetProperties(flags).Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
			.Where(m => m.DeclaringType.Assembly != typeof(GameObject).Assembly && !typeof(Delegate).IsAssignableFrom(MemberType(m)))
			.Select(m => " " + m.Name + "=" + Value(Get(m, owner))));
	}

	static Type MemberType (MemberInfo m) {
		return m is FieldInfo ? ((FieldInfo)m).FieldType : ((PropertyInfo)m).PropertyType;
	}

	static object Get (MemberInfo m, object owner) {
		try {
			return m is FieldInfo ? ((FieldInfo)m).GetValue(owner) : ((PropertyInfo)m).GetValue(owner);
		} catch (Exception e) {
			// A getter that throws prints as the exception's type name in parentheses, so one bad
			// property does not stop the listing.
			return "(" + e.GetType().Name + ")";
		}
	}

	static string Value (object v) {
		if (v is UnityEngine.Object)
			return (UnityEngine.Object)v == null ? "null" : ((UnityEngine.Object)v).name;
		if (v == null)
			return "null";
		if (v is float)
			return ((float)v).ToString("0.###");
		if (v is Vector3) {
			Vector3 p = (Vector3)v;
			return "(" + Value(p.x) + ", " + Value(p.y) + ", " + Value(p.z) + ")";
		}
		Array a = v as Array;
		if (a != null)
			return a.Length <= 40 ? "[" + string.Join(", ", a.Cast<object>().Select(Value)) + "]"
				: a.GetType().GetElementType().Name + "[" + string.Join(",", Enumerable.Range(0, a.Rank).Select(a.GetLength)) + "]";
		string s = v.ToString();
		// A ToString that only repeats the full type name is shortened to the plain type name.
		return s == v.GetType().FullName ? v.GetType().Name : s;
	}
}
