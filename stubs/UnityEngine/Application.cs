// Stand-in for the Unity engine, headless: Application, Resources and Screen.
namespace UnityEngine {

public static class Application {
	public static bool quitRequested;
	public static string dataPath = "";
	public static string loadedLevelName { get; internal set; } = "";

	public static void Quit () { quitRequested = true; }
	public static AsyncOperation LoadLevelAsync (string name) {
		var op = new AsyncOperation { level = name, frame = Engine.frame };
		Engine.loads.Add(op);
		return op;
	}
}

public static class Resources {
	public static Object Load (string path) { return Engine.Asset(path); }
}

public static class Screen {
	/// <summary>
	/// Fixed at 1280 by 720 here; Unity reports the real screen size.
	/// </summary>
	public static int width { get { return 1280; } }
	public static int height { get { return 720; } }
	public static bool showCursor = true, lockCursor;
}

}
