// Stand-in for the Unity engine, headless: Debug prints to the console; DrawRay does nothing.
using System;

namespace UnityEngine {

public static class Debug {
	public static void Log (object message) { Console.Out.WriteLine(message ?? "Null"); }
	public static void LogWarning (object message) { Console.Out.WriteLine(message); }
	public static void DrawRay (Vector3 start, Vector3 dir) {}
	public static void DrawRay (Vector3 start, Vector3 dir, Color color) {}
}

}
