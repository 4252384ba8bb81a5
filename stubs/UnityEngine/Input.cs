// Stand-in for the Unity engine, headless: input read from the state the host sets.
using System.Collections.Generic;

namespace UnityEngine {

public enum KeyCode { Space = 32, E = 101 }

public static class Input {
	static HashSet<string> held = new HashSet<string>(), now = new HashSet<string>(), before = new HashSet<string>();
	static Dictionary<string, float> axes = new Dictionary<string, float>();

	public static void SetButton (string name, bool down) { if (down) held.Add(name); else held.Remove(name); }
	public static void SetAxis (string name, float value) { axes[name] = value; }

	internal static void Edges () { before = now; now = new HashSet<string>(held); }
	internal static void Clear () { held.Clear(); now.Clear(); before.Clear(); axes.Clear(); }

	/// <summary>
	/// An unknown button reads false here, unlike Unity, which throws for a button not set up in
	/// its input settings.
	/// </summary>
	public static bool GetButton (string name) { return now.Contains(name); }
	public static bool GetButtonDown (string name) { return now.Contains(name) && !before.Contains(name); }
	public static bool GetButtonUp (string name) { return !now.Contains(name) && before.Contains(name); }
	public static float GetAxis (string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
	public static bool GetKey (string name) { return now.Contains(name); }
	public static bool GetKey (KeyCode key) { return now.Contains(key.ToString().ToLowerInvariant()); }
	public static bool GetKeyDown (KeyCode key) { return GetButtonDown(key.ToString().ToLowerInvariant()); }
}

}
