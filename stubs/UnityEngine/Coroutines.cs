// Stand-in for the Unity engine, headless: coroutines and what they wait on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

public class YieldInstruction {}

public sealed class Coroutine : YieldInstruction {
	internal MonoBehaviour owner;
	internal IEnumerator routine;
	internal object wait;
	internal int waitFrame;
	internal float until;
	internal bool done;
	internal List<Coroutine> waiters = new List<Coroutine>();

	internal string Name {
		get { string n = routine.GetType().Name; int e = n.IndexOf('>'); return n.StartsWith("<") && e > 0 ? n.Substring(1, e - 1) : n; }
	}
}

public sealed class WaitForSeconds : YieldInstruction {
	internal float seconds;
	public WaitForSeconds (float seconds) { this.seconds = seconds; }
}

public sealed class WaitForFixedUpdate : YieldInstruction {}

public sealed class WaitForEndOfFrame : YieldInstruction {}

public class AsyncOperation : YieldInstruction {
	internal string level;
	public bool allowSceneActivation = true;
	public bool isDone { get; internal set; }
	public float progress { get { return isDone ? 1f : 0.9f; } }
}

}
