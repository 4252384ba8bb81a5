/*
 * Starts the music playlist in Start. LateUpdate starts it again once when the musicPlaying flag
 * is false and the playlist has stopped. waitForMusicEnd clears the flag when the current music
 * changes.
 */
using UnityEngine;
using System.Collections;

public class GameMusic : MonoBehaviour {
	private bool musicPlaying;
	private AudioObject currentMusic;

	// Use this for initialization
	void Start () {

		AudioController.PlayMusicPlaylist();
	}

	IEnumerator waitForMusicEnd()
	{
		while(true)
		{
			// This is polled every frame until the current music differs from the stored one.
			if(currentMusic != AudioController.GetCurrentMusic())
			{
				musicPlaying = false;
				break;
			}
			yield return null;
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if(!musicPlaying)
		{
			if(!AudioController.IsPlaylistPlaying())
			{
				AudioController.PlayMusicPlaylist();
				musicPlaying = true;
				currentMusic = AudioController.GetCurrentMusic();
				StartCoroutine(waitForMusicEnd());
				Debug.Log(currentMusic.name);
			}
		}
	}
}
