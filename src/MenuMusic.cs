/*
 * Starts the music playlist once when the menu object starts.
 */
using UnityEngine;

public class MenuMusic : MonoBehaviour {

	private bool musicPlaying;
	private GameObject currentMusic;
	
	// Use this for initialization
	void Start () {
		AudioController.PlayMusicPlaylist();
	}
}
