/*
 * Plays the intro movie and music while "MainMenu" loads in the background with activation held
 * back. A per-frame coroutine switches to the loaded scene once the movie stops or a player
 * presses A, X, B or space.
 */
using UnityEngine;
using System.Collections;

public class OpeningVideo : MonoBehaviour
{
	public VideoController vidControl;
	AsyncOperation async;

	// Use this for initialization
	void Start()
	{
		Screen.showCursor = false;
		Screen.lockCursor = true;
		vidControl.movie.Play();
		AudioController.Play("Intro", GlobalSettings.musicVolume, 0.0f, 0.0f); 
		AudioController.PlayMusicPlaylist();
		// load must start first: its body runs up to the first yield straight away, so async is
		// set before waitForVidToEnd first checks it.
		StartCoroutine(load());
		StartCoroutine(waitForVidToEnd());
	}

	IEnumerator waitForVidToEnd()
	{
		while(true)
		{
			if(vidControl.movie.isPlaying == false || 
			   Input.GetButton("p1A") || 
			   Input.GetButton("p2A") || 
			   Input.GetButton("p1X") || 
			   Input.GetButton("p2X") || 
			   Input.GetButton("p1B") || 
			   Input.GetButton("p2B") || 
			   Input.GetKey("space"))
			{
				if(async != null)
				{
				ActivateScene();
				break;
				}
			}
			yield return null;
		}
	}
	
	IEnumerator load()
	{
		Debug.LogWarning("ASYNC LOAD STARTED - DO NOT EXIT PLAY MODE UNTIL SCENE LOADS... UNITY WILL CRASH");
		async = Application.LoadLevelAsync("MainMenu");
		// With activation off, the scene loads but does not replace this one until ActivateScene
		// sets the flag to true.
		async.allowSceneActivation = false; 
		yield return async;
	}
	
	//Activate the scene. Clashes if Async is not loaded.
	public void ActivateScene()
	{
		async.allowSceneActivation = true;
	}
}
