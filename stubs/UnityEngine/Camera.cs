// Stand-in for the Unity engine: cameras as plain perspective maths, headless, nothing is drawn or heard.
using System;

namespace UnityEngine {

public class Camera : Behaviour {
	public float fieldOfView = 60f;
	public float nearClipPlane = 0.3f;

	public static Camera main {
		get {
			foreach (Camera c in FindObjectsOfType(typeof(Camera)))
				if (c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera")) return c;
			return null;
		}
	}

	float aspect { get { return Screen.width / (float)Screen.height; } }
	float tanHalf { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

	public Vector3 WorldToViewportPoint (Vector3 position) {
		Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
		float t = tanHalf;
		return new Vector3(p.x / (p.z * t * aspect) * 0.5f + 0.5f, p.y / (p.z * t) * 0.5f + 0.5f, p.z);
	}

	public Vector3 WorldToScreenPoint (Vector3 position) {
		Vector3 v = WorldToViewportPoint(position);
		return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
	}

	public Vector3 ViewportToWorldPoint (Vector3 position) {
		float t = tanHalf;
		Vector3 p = new Vector3((position.x * 2 - 1) * t * aspect * position.z, (position.y * 2 - 1) * t * position.z, position.z);
		return transform.position + transform.rotation * p;
	}

	public Ray ScreenPointToRay (Vector3 position) {
		Vector3 p = ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, nearClipPlane));
		return new Ray(p, p - transform.position);
	}

	// A renderer is seen while its object's position lies inside the main camera's view.
	internal static void UpdateVisibility () {
		Camera cam = main;
		foreach (Renderer r in FindObjectsOfType(typeof(Renderer))) {
			if (r == null) continue;
			bool seen = false;
			if (cam != null && r.enabled) {
				Vector3 v = cam.WorldToViewportPoint(r.transform.position);
				// Unity instead tests the renderer's bounds against every camera, scene view
				// included, not just the object's pivot against the main camera.
				seen = v.z > cam.nearClipPlane && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
			}
			if (seen == r.isVisible) continue;
			r.isVisible = seen;
			r.gameObject.SendEngineMessage(seen ? "OnBecameVisible" : "OnBecameInvisible", null);
		}
	}
}

public static class SystemInfo {
	/// <summary>
	/// Always false in this stub; Unity reports whether the graphics hardware supports image
	/// effects.
	/// </summary>
	public static bool supportsImageEffects { get { return false; } }
}

public static class Gizmos {
	public static void DrawWireSphere (Vector3 center, float radius) { }
}
}
