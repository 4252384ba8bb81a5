// Stand-in for the Unity engine: particles and sound, headless, nothing is drawn or heard.
namespace UnityEngine {

// Holds the `duration` the host sets; playing shows nothing.
public class ParticleSystem : Component {
	public float duration = 5f;
	public bool enableEmission = true;

	public void Play () { }
}

// While emitting it holds particles; once emission stops the last ones live `maxEnergy` seconds.
public class ParticleEmitter : Component {
	public float maxEnergy = 3f;
	bool on = true;
	float stoppedAt = float.NegativeInfinity;

	public bool emit {
		set { if (on && !value) stoppedAt = Time.time; on = value; }
	}
	public int particleCount { get { return on || Time.time < stoppedAt + maxEnergy ? 1 : 0; } }
}

public class AudioSource : Behaviour {
	public float volume = 1f;
	public int priority = 128;
}
}
