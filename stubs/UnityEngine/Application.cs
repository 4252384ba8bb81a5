// Stand-in for the Unity engine, headless: Application, Resources and Screen.
using System;

namespace UnityEngine {

public static class Application {
	public static bool quitRequested;
	public static string dataPath = "";
	public static string loadedLevelName { get; internal set; } = "";

	public static void Quit () { quitRequested = true; }
	public static void LoadLevel (string name) { LoadLevelAsync(name); }
	public static AsyncOperation LoadLevelAsync (string name) {
		var op = new AsyncOperation { level = name };
		Engine.loads.Add(op);
		return op;
	}
}

public static class Resources {
	public static Object Load (string path) { return Engine.Asset(path); }
	public static Object Load (string path, Type type) {
		Object o = Engine.Asset(path);
		if (o is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)o).GetComponent(type);
		return type.IsInstanceOfType(o) ? o : null;
	}
}

public static class Screen {
	public static int width { get { return 1280; } }
	public static int height { get { return 720; } }
	public static bool showCursor = true, lockCursor;
}

}
