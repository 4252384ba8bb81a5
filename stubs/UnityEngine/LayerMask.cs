// Stand-in for the Unity engine, headless: layer masks and the layer name table the host fills.
using System;

namespace UnityEngine {

public struct LayerMask {
	internal static string[] names = new string[32] { "Default", null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null };
	public int value;

	public static implicit operator int (LayerMask mask) { return mask.value; }
	public static implicit operator LayerMask (int mask) { return new LayerMask { value = mask }; }

	public static int NameToLayer (string layerName) { return Array.IndexOf(names, layerName); }
}

}
