/*
 * Shows the credits scroll and returns to the title screen either when the tween finishes or when
 * either player holds the utility button for about half a second, using the same hold timer as the
 * character menu.
 */
using UnityEngine;
using System.Collections;

public class CreditsScreen : MonoBehaviour {

	private bool backPress = false;
	private bool  backActive= false;
	
	private MenuLogic menuLogic;
	
	
	public TweenPosition tween;
	
	void OnEnable()
	{
		Player1InputEventManager.onUtilityPress += Back;
		Player2InputEventManager.onUtilityPress += Back;
		tween.onFinished += WaitForEndOfCredits;
	}
	
	void OnDisable()
	{
		Player1InputEventManager.onUtilityPress -= Back;
		Player2InputEventManager.onUtilityPress -= Back;
		tween.onFinished -= WaitForEndOfCredits;
	}
	
	void Start()
	{
		backPress = false;
		menuLogic = GameObject.Find("MenuLogic").GetComponent<MenuLogic>();
			
		
	}
	
	public void WaitForEndOfCredits(UITweener tweener)
	{
		menuLogic.ScreenTransition("Title");
	}
	
	public void Back(bool isPress)
	{
		backPress = true;
		if(backActive == false)
		{
			backActive = true;
			AudioController.Play("Back", GlobalSettings.sfxVolume);
			StartCoroutine(BackTimer());
		}
	}

	private IEnumerator BackTimer()
	{
		// Back marks each press, and a frame with no new press ends the hold early. The Back sound
		// plays once at the first press and again when the hold completes.
		float t = 0.5f;
		while(true)
		{	
			backPress = false;
			yield return null;
			t -= Time.deltaTime;
			
			if(t <= 0)
			{
				AudioController.Play("Back", GlobalSettings.sfxVolume);
				menuLogic.ScreenTransition("Title");
				break;
			}
			
			if(backPress == true)
			{
				yield return null;
			}
			else
			{
				break;
			}
		}
		
		backActive = false;
		yield return true;
	}
}
