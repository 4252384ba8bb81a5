/*
 * Shows a random background sprite, then loads the City scene asynchronously in a coroutine
 * started from Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class LoadingScreen :  MonoBehaviour
{
		
		private UnityEngine.AsyncOperation async;
		
		
		// Use this for initialization
		
		void	Start ()
		{
		UISprite sprite1 = GameObject.Find("BgSprite").GetComponent<UISprite>();
        // Integer Range excludes its upper bound, giving loadingscreen1 through loadingscreen6.
        sprite1.spriteName = "loadingscreen" + UnityEngine.Random.Range(1,7).ToString();
        StartCoroutine(load());
		}
		
	
	
		IEnumerator load(){
        Debug.LogWarning("ASYNC LOAD STARTED - DO NOT EXIT PLAY MODE UNTIL SCENE LOADS... UNITY WILL CRASH");
	        async = Application.LoadLevelAsync("City");
            // Suspends the coroutine until the load completes.
            yield return async;
		}
		
}
