// Stand-in for Audio Toolkit's AudioController: headless, nothing is heard. Each sound is an AudioObject that lasts a set
// time; "Music" (playlist tracks and musicIDs) and "SFX" (all other IDs) category volumes scale the AudioSource volumes.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour {
	public string[] musicPlaylist = new string[0];
	public string[] musicIDs = new string[0];
	public float soundLength = 1f, trackLength = 60f;
	static Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();
	static AudioController inst;
	AudioObject music;
	int track;

	static AudioController I {
		get {
			if (!inst) inst = (AudioController)FindObjectOfType(typeof(AudioController)) ?? new GameObject("AudioController").AddComponent<AudioController>();
			return inst;
		}
	}

	public static AudioObject Play (string audioID, float volume = 1f, float delay = 0f, float startTime = 0f) {
		bool isMusic = System.Array.IndexOf(I.musicIDs, audioID) >= 0 || System.Array.IndexOf(I.musicPlaylist, audioID) >= 0;
		return I.Spawn(audioID, volume, isMusic ? "Music" : "SFX", I.soundLength);
	}

	AudioObject Spawn (string audioID, float volume, string category, float length) {
		GameObject go = new GameObject(audioID);
		go.AddComponent<AudioSource>();
		AudioObject o = go.AddComponent<AudioObject>();
		o.audioID = audioID;
		o.category = category;
		o.volume = volume;
		o.endTime = Time.time + length;
		o.audio.volume = volume * CategoryVolume(category);
		return o;
	}

	static float CategoryVolume (string category) {
		float v;
		return categoryVolumes.TryGetValue(category, out v) ? v : 1f;
	}

	public static void SetCategoryVolume (string category, float volume) {
		categoryVolumes[category] = volume;
		foreach (AudioObject o in FindObjectsOfType(typeof(AudioObject)))
			if (o.category == category) o.audio.volume = o.volume * volume;
	}

	public static bool IsPlaying (string audioID) {
		foreach (AudioObject o in FindObjectsOfType(typeof(AudioObject)))
			if (o.audioID == audioID && Time.time < o.endTime) return true;
		return false;
	}

	public static void Stop (string audioID) {
		foreach (AudioObject o in FindObjectsOfType(typeof(AudioObject)))
			if (o.audioID == audioID) Destroy(o.gameObject);
	}

	public static void PlayMusicPlaylist () {
		if (I.music) Destroy(I.music.gameObject);
		I.PlayTrack(0);
	}

	void PlayTrack (int i) {
		if (i >= musicPlaylist.Length) return;
		track = i;
		music = Spawn(musicPlaylist[track], 1f, "Music", trackLength);
	}

	// An AudioObject whose time is up: the playlist goes on to its next track, and stops after its last.
	internal static void Ended (AudioObject o) {
		if (inst && o == inst.music) inst.PlayTrack(inst.track + 1);
	}

	public static bool IsPlaylistPlaying () {
		return I.music;
	}

	public static AudioObject GetCurrentMusic () {
		return I.music;
	}
}
