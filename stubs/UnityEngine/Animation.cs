// Stand-in for the Unity engine: animators and legacy animations keep their state and time, headless, nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine {

public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

public enum HumanBodyBones { LeftFoot, RightFoot }

public struct AnimatorStateInfo {
	/// <summary>
	/// Always 0 in this stub, unlike Unity, which gives the hash of the current state's name.
	/// </summary>
	public int nameHash { get { return 0; } }
}

// No state machine and no IK pass: the animator only keeps what is set on it.
public class Animator : Behaviour {
	public float speed = 1f;
	Dictionary<string, object> values = new Dictionary<string, object>();

	T Get<T> (string name) { object o; return values.TryGetValue(name, out o) && o is T ? (T)o : default(T); }

	public void SetBool (string name, bool value) { values[name] = value; }
	public bool GetBool (string name) { return Get<bool>(name); }
	public void SetFloat (string name, float value) { values[name] = value; }
	public float GetFloat (string name) { return Get<float>(name); }
	public void SetInteger (string name, int value) { values[name] = value; }
	public void SetLayerWeight (int layer, float weight) { }
	public void SetIKPosition (AvatarIKGoal goal, Vector3 position) { }
	public void SetIKPositionWeight (AvatarIKGoal goal, float weight) { }
	public void SetIKRotation (AvatarIKGoal goal, Quaternion rotation) { }
	public void SetIKRotationWeight (AvatarIKGoal goal, float weight) { }
	public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layer) { return new AnimatorStateInfo(); }
	public bool IsInTransition (int layer) { return false; }

	/// <summary>
	/// Finds the first child transform named like the bone, or null if none is; Unity instead looks
	/// the bone up through the avatar's humanoid mapping, whatever the object is called.
	/// </summary>
	public Transform GetBoneTransform (HumanBodyBones bone) {
		string n = bone.ToString();
		foreach (Transform t in GetComponentsInChildren<Transform>())
			if (t.name == n) return t;
		return null;
	}

	public static int StringToHash (string name) {
		uint h = 2166136261;
		foreach (char c in name) h = (h ^ c) * 16777619;
		return (int)h;
	}
}

public class AnimationClip : Object {
	public float length;
}

// A clip plays for its length at the state's speed, then stops and rewinds.
public class AnimationState {
	public readonly string name;
	public readonly AnimationClip clip;
	float offset, startedAt;
	bool on;

	internal AnimationState (AnimationClip clip, string name) { this.clip = clip; this.name = name; }

	public float length { get { return clip.length; } }
	public bool enabled { get { Check(); return on; } }
	public float time {
		set { offset = value; startedAt = Time.time; }
	}
	internal void Play () {
		if (enabled) return;
		on = true;
		startedAt = Time.time;
	}
	internal void Stop () { on = false; offset = 0; }
	void Check () {
		// Every clip stops at its end whatever its wrap mode; in Unity a looping clip keeps
		// playing.
		if (on && offset + (Time.time - startedAt) >= clip.length) Stop();
	}
}

public class Animation : Behaviour {
	public AnimationClip clip;
	List<AnimationState> states = new List<AnimationState>();

	public AnimationState this[string name] {
		get {
			foreach (AnimationState s in states) if (s.name == name) return s;
			return null;
		}
	}

	public void AddClip (AnimationClip clip, string newName) { states.Add(new AnimationState(clip, newName)); }

	public bool Play () {
		if (clip == null) return false;
		if (this[clip.name] == null) AddClip(clip, clip.name);
		return Play(clip.name);
	}

	public bool Play (string animation) {
		AnimationState st = this[animation];
		if (st == null) return false;
		foreach (AnimationState s in states) if (s != st) s.Stop();
		st.Play();
		return true;
	}

	public void Stop () { foreach (AnimationState s in states) s.Stop(); }

	public bool isPlaying {
		get {
			foreach (AnimationState s in states) if (s.enabled) return true;
			return false;
		}
	}
}
}
