// Stand-in for the Unity engine, headless: game time, 0.02 s per frame.
namespace UnityEngine {

public static class Time {
	public static float deltaTime { get { return 0.02f; } }
	public static float fixedDeltaTime { get { return 0.02f; } }
	public static float time { get { return Engine.frame * 0.02f; } }
}

}
