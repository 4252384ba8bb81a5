// Stand-in for the Unity engine, headless: Transform (hierarchy, local and world placement).
using System.Collections.Generic;

namespace UnityEngine {

public enum Space { World, Self }

public class Transform : Component {
	public Vector3 localPosition;
	public Quaternion localRotation = Quaternion.identity;
	public Vector3 localScale = Vector3.one;
	internal Transform parentField;
	internal List<Transform> children = new List<Transform>();

	internal Transform () {}

	public Transform parent {
		get { return parentField; }
		set {
			if (ReferenceEquals(value, parentField)) return;
			Vector3 p = position, s = lossyScale, ps = value != null ? value.lossyScale : Vector3.one;
			Quaternion r = rotation;
			bool was = gameObject.activeInHierarchy;
			if (!(parentField is null)) parentField.children.Remove(this);
			parentField = value;
			if (value != null) value.children.Add(this);
			position = p;
			rotation = r;
			localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			if (was != gameObject.activeInHierarchy) Engine.ActiveChanged(gameObject);
		}
	}
	/// <summary>
	/// Matches only a direct child with exactly this name, while Unity's Transform.Find also takes
	/// a slash-separated path to a deeper child.
	/// </summary>
	public Transform Find (string name) {
		foreach (Transform t in children) if (t.name == name) return t;
		return null;
	}

	public Vector3 position {
		get { return parentField is null ? localPosition : parentField.TransformPoint(localPosition); }
		set { localPosition = parentField is null ? value : parentField.InverseTransformPoint(value); }
	}
	public Quaternion rotation {
		get { return parentField is null ? localRotation : parentField.rotation * localRotation; }
		set { localRotation = parentField is null ? value : Quaternion.Inverse(parentField.rotation) * value; }
	}
	public Vector3 lossyScale {
		get { Vector3 p = parentField is null ? Vector3.one : parentField.lossyScale; return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z); }
	}
	public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
	public Vector3 up { get { return rotation * Vector3.up; } }
	public Vector3 right { get { return rotation * Vector3.right; } }

	public Vector3 TransformDirection (Vector3 d) { return rotation * d; }
	public Vector3 TransformPoint (Vector3 p) {
		Vector3 l = localPosition + localRotation * new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
		return parentField is null ? l : parentField.TransformPoint(l);
	}
	public Vector3 InverseTransformPoint (Vector3 p) {
		if (!(parentField is null)) p = parentField.InverseTransformPoint(p);
		Vector3 l = Quaternion.Inverse(localRotation) * (p - localPosition);
		return new Vector3(l.x / localScale.x, l.y / localScale.y, l.z / localScale.z);
	}

	public void Translate (Vector3 translation, Space relativeTo = Space.Self) {
		position += relativeTo == Space.World ? translation : TransformDirection(translation);
	}
	public void Translate (Vector3 translation, Transform relativeTo) {
		position += relativeTo ? relativeTo.TransformDirection(translation) : translation;
	}
	public void Rotate (Vector3 eulerAngles) {
		localRotation = localRotation * Quaternion.Euler(eulerAngles);
	}
	public void RotateAround (Vector3 point, Vector3 axis, float angle) {
		Quaternion q = Quaternion.AngleAxis(angle, axis);
		position = point + q * (position - point);
		rotation = q * rotation;
	}
}

}
