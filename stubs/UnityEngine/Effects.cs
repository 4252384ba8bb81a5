// Stand-in for the Unity engine: particles and sound as time stamps, headless, nothing is drawn or heard.
namespace UnityEngine {

// Plays for `duration` seconds of game time (the host sets it).
public class ParticleSystem : Component {
	public float duration = 5f;
	public bool enableEmission = true;
	float playedAt = float.NegativeInfinity;

	public void Play () { playedAt = Time.time; }
	public bool isPlaying { get { return Time.time < playedAt + duration; } }
}

// While emitting it holds particles; once emission stops the last ones live `maxEnergy` seconds.
public class ParticleEmitter : Component {
	public float maxEnergy = 3f;
	bool on = true;
	float stoppedAt = float.NegativeInfinity;

	public bool emit {
		get { return on; }
		set { if (on && !value) stoppedAt = Time.time; on = value; }
	}
	public int particleCount { get { return on || Time.time < stoppedAt + maxEnergy ? 1 : 0; } }
}

public class AudioClip : Object {
	public float length;
}

public class AudioSource : Behaviour {
	public float volume = 1f;
	public int priority = 128;
	public bool loop;
	public AudioClip clip;
	bool playing;
	float startedAt;

	public void Play () { playing = true; startedAt = Time.time; }
	public void Stop () { playing = false; }
	public bool isPlaying { get { return playing && clip != null && (loop || Time.time < startedAt + clip.length); } }
}
}
