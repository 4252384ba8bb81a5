// Stand-in for the Unity engine, headless: coroutines and what they wait on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

public sealed class Coroutine {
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

public sealed class WaitForSeconds {
	internal float seconds;
	public WaitForSeconds (float seconds) { this.seconds = seconds; }
}

public sealed class WaitForFixedUpdate {}

public sealed class WaitForEndOfFrame {}

public class AsyncOperation {
	internal string level;
	internal int frame;	// asked for in this frame; the level opens at the end of a later one
	public bool allowSceneActivation = true;
	public bool isDone { get; internal set; }
}

}
