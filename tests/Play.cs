using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game through the host, as a player at the keyboard would.
static class Play {
	// from the repository, where the host finds src/ when the build output lies elsewhere
	public static void Setup () {
		Directory.SetCurrentDirectory(Path.GetDirectoryName(Here()));
		Program.Setup();
	}
	public static void Run (params string[] commands) { foreach (string c in commands) Program.Run(c); }
	public static void Frames (int n) { Program.Run("frames " + n); }
	public static void Tap (string button) { Hold(button, 2); }
	public static void Hold (string button, int frames) { Run("press " + button, "frames " + frames, "release " + button, "frames 2"); }
	// a stick pushed for two frames, then let go until the menus' 0.2 s input lock is over
	public static void Stick (string axis, float v) { Run("axis " + axis + " " + v, "frames 2", "axis " + axis + " 0", "frames 13"); }
	public static string Move (string name, float x, float y, float z) { return "move " + name + " " + x + " " + y + " " + z; }

	public static GameObject Obj (string name) { return GameObject.Find(name); }
	public static T Find<T> () where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }
	public static UnitPlayer P (int n) { return (n == 1 ? GameLogic.player1Obj : GameLogic.player2Obj).GetComponent<UnitPlayer>(); }
	public static string Mat0 (UnitPlayer p) { return p.plyrRenderer.GetComponent<SkinnedMeshRenderer>().materials[0].name; }

	// a private field of a script
	public static object Get (object o, string field) {
		for (System.Type t = o.GetType(); t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null)
				return f.GetValue(o);
		}
		throw new System.MissingFieldException(field);
	}

	// level MainMenu with the title screen, the opening skipped with space
	public static void Menu () {
		Setup();
		Run("press space", "frames 2", "release space", "frames 3");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	// a title entry opened with A: 0 Play, 1 Settings, 2 Tutorial, 3 Credits
	public static void Enter (int down) {
		for (int i = 0; i < down; i++)
			Stick("p1Vertical1", -1);
		Tap("p1A");
		Frames(2);
	}

	public static void Title (int down) { Menu(); Enter(down); }

	public static void City (string p1 = "Robot", string p2 = "Yeti") {
		Setup();
		GlobalSettings.p1Character = p1;
		GlobalSettings.p2Character = p2;
		Run("load City", "frames 30");
	}

	// puts the player just south of a thing, facing it from its pickup reach
	public static void NextTo (UnitPlayer p, string thing) {
		Bounds b = Obj(thing).collider.bounds;
		Run(Move(p.name, b.center.x, 0, b.max.z + 2.6f), "frames 2");
	}

	// a sheet read the way the driver reads it: tab-separated, header line and first data row and column skipped
	public static float[,] Sheet (string name) {
		string[][] rows = File.ReadAllLines(Path.Combine(Application.dataPath, "Resources/Stats/" + name + ".xls"))
			.Where(l => l.Trim() != "").Select(l => l.Split('\t')).ToArray();
		float[,] v = new float[rows[0].Length - 1, rows.Length - 2];
		for (int c = 1; c < rows[0].Length; c++)
			for (int r = 2; r < rows.Length; r++)
				v[c - 1, r - 2] = float.Parse(rows[r][c], CultureInfo.InvariantCulture);
		return v;
	}

	public static string Grid (float[,] a) { return a.GetLength(0) + "x" + a.GetLength(1) + ": " + string.Join(" ", a.Cast<float>()); }

	public static string Here ([CallerFilePath] string path = "") { return Path.GetDirectoryName(path); }
}
