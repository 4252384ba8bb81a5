/*
 * Runs the two-player character select screen. It listens to both players' jump and utility
 * presses and watches the two CharacterSelector objects. Once both players have locked a choice it
 * shows the start button, and after a short delay a jump press or a three-second timeout writes
 * the choices into GlobalSettings and switches to the loading screen. A utility press held for
 * about half a second instead destroys both preview models and returns to the title screen. The
 * selectors call UpdateGUI whenever their state changes.
 */
using UnityEngine;
using System.Collections;

public class CharacterMenu : MonoBehaviour
{
	public UISprite p1Btn;
	public UISprite p2Btn;
	public GameObject[] startBtn = new GameObject[3];
	
	private MenuLogic menuLogic;
	public CharacterSelector p1;
	public CharacterSelector p2;
	/// <summary>
	/// Set once the start sequence has been launched for the current pair of locked choices, so
	/// Update starts ActivateDelay only once; cleared when either player backs out.
	/// </summary>
	private bool startActive = false;
	/// <summary>
	/// Gate for Select: false until 0.2 seconds after both players lock in, so the jump press that
	/// completes the second selection cannot also start the match.
	/// </summary>
	private bool canActivate = false;
	private bool debug = false;

	private bool backPress = false;
	private bool backActive = false;
	/// <summary>
	/// Set by Select. CharacterSelector polls it in LateUpdate to drop its own input handlers, and
	/// Update stops touching the start buttons once it is true.
	/// </summary>
	public	bool levelLoading = false;

	void OnEnable()
	{
		Player1InputEventManager.onJumpPress += Select;
		Player2InputEventManager.onJumpPress += Select;
		Player1InputEventManager.onUtilityPress += Back;
		Player2InputEventManager.onUtilityPress += Back;
	}
	void OnDisable()
	{
		Player1InputEventManager.onJumpPress -= Select;
		Player2InputEventManager.onJumpPress -= Select;
		Player1InputEventManager.onUtilityPress -= Back;
		Player2InputEventManager.onUtilityPress -= Back;
	}
	
	void Update()
	{
		if(!levelLoading)
		{
			if(p1.haveSelection && p2.haveSelection)
			{
				if(startActive == false)
				{
					startActive = true;
					StartCoroutine(ActivateDelay());
				}
			}
			else
			{
				// Clearing canActivate here also makes a running ActivateDelay leave its loop on
				// its next frame.
				startBtn[0].SetActive(false);
				startBtn[1].SetActive(false);
				startBtn[2].SetActive(false);
				startActive = false;
				canActivate = false;
			}
		}
	}
	
	private IEnumerator ActivateDelay()
	{
		startBtn[0].SetActive(true);
		startBtn[1].SetActive(true);
		startBtn[2].SetActive(false);
		startBtn[0].GetComponent<UISpriteAnimation>().Reset();
		float t = 0;

		yield return new WaitForSeconds(0.2f);
		canActivate = true;
		while(true)
		{
			t += Time.deltaTime;
			// t only starts counting after the 0.2 second wait, so the automatic start fires about
			// 3.2 seconds after both players lock in.
			if(t >= 3)
			{
				Select(true);
				break;
			}

			if(canActivate == false)
			{
				break;
			}

			yield return null;
		}
	}
	
	// Use this for initialization
	void Awake () 
	{
		backPress = false;
		menuLogic = GameObject.Find("MenuLogic").GetComponent<MenuLogic>();
	
		p1 = GameObject.Find("P1Selector").GetComponent<CharacterSelector>();
		p2 = GameObject.Find("P2Selector").GetComponent<CharacterSelector>();
	}
	
	public void Select(bool isPress)
	{
		// Both selectors are checked again because a player can back out between frames.
		if(p1.haveSelection && p2.haveSelection && canActivate == true)
		{
			startBtn[2].SetActive(true);

			// GetSelection is called before materialNum is read because for the random option it
			// may flip that selector's materialNum to avoid a colour clash.
			GlobalSettings.p1Character = p1.GetSelection();
			GlobalSettings.p2Character = p2.GetSelection();

			GlobalSettings.p1CharMat = p1.materialNum;
			GlobalSettings.p2CharMat = p2.materialNum;

			canActivate = false;
			levelLoading = true;
			// OnDisable is called directly to unsubscribe at once, so further jump or utility
			// presses during the transition do nothing here.
			OnDisable();
			StartCoroutine(waitForLoadEnd());
		}
	}
	
	/// <summary>
	/// Every utility press from either player lands here and also clears that player's choice in
	/// CharacterSelector. Only presses that keep arriving frame after frame let BackTimer run out
	/// and reach the title screen.
	/// </summary>
	public void Back(bool isPress)
	{
		backPress = true;
		if(backActive == false)
		{
			backActive = true;
			StartCoroutine(BackTimer());
		}
	}

	private IEnumerator BackTimer()
	{
		// Each pass clears backPress, waits a frame and subtracts that frame's time from a 0.5
		// second budget. If Back did not run during that frame, the hold counts as released and
		// the timer stops. A held pass waits one more frame before looping.
		float t = 0.5f;
		while(true)
		{	
			backPress = false;
			yield return true;
			t -= Time.deltaTime;
			
			if(t <= 0)
			{
				Destroy(p1.selectObj);
				Destroy(p2.selectObj);
				menuLogic.ScreenTransition("Title");
				break;
			}
			
			if(backPress == true)
			{
				yield return true;
			}
			else
			{
				break;
			}
		}
		
		backActive = false;
		yield return true;
	}
	
	/// <summary>
	/// Only the pairing matters: equal states on both selectors pick CheckSame's sprites, differing
	/// states pick CheckDif's. PS_Max matches no case and leaves the sprites unchanged.
	/// </summary>
	public void UpdateGUI()
	{
		switch(p1.eCurrentState)
		{
			case CharacterSelector.eSelection.PS_Robot:
				switch(p2.eCurrentState)
				{
					case CharacterSelector.eSelection.PS_Robot:
						//SAME
						CheckSame();
						break;
					case CharacterSelector.eSelection.PS_Yeti:
						CheckDif();
						break;
					case CharacterSelector.eSelection.PS_Random:
						CheckDif();
						break;
				}
				break;
			case CharacterSelector.eSelection.PS_Yeti:
				switch(p2.eCurrentState)
				{
					case CharacterSelector.eSelection.PS_Robot:
						CheckDif();
						break;
					case CharacterSelector.eSelection.PS_Yeti:
						CheckSame();
						break;
					case CharacterSelector.eSelection.PS_Random:
						CheckDif();
						break;
				}
				break;
			case CharacterSelector.eSelection.PS_Random:
				switch(p2.eCurrentState)
				{
					case CharacterSelector.eSelection.PS_Robot:
						CheckDif();
						break;
					case CharacterSelector.eSelection.PS_Yeti:
						CheckDif();
						break;
					case CharacterSelector.eSelection.PS_Random:
						CheckSame();
						break;
				}
				break;
		}
	}
	
	/// <summary>
	/// Each button shows its Down sprite while that player has locked a choice and its Up sprite
	/// otherwise; CheckSame does the same with its own sprite set.
	/// </summary>
	private void CheckDif()
	{
		if(p1.haveSelection)
		{
			p1Btn.spriteName = "p1sDown";
		}
		else
		{
			p1Btn.spriteName = "p1sUp";
		}
		if(p2.haveSelection)
		{
			p2Btn.spriteName = "p2sDown";
		}
		else
		{
			p2Btn.spriteName = "p2sUp";
		}
	}
	private void CheckSame()
	{
		if(p1.haveSelection)
		{
			p1Btn.spriteName = "p1dDown";
		}
		else
		{
			p1Btn.spriteName = "p1dUp";
		}
		if(p2.haveSelection)
		{
			p2Btn.spriteName = "p2dDown";
		}
		else
		{
			p2Btn.spriteName = "p2dUp";
		}
	}
	
	private IEnumerator waitForLoadEnd()
	{		
		// Both preview models are destroyed before the transition, as in BackTimer.
		Destroy(p1.selectObj);
		Destroy(p2.selectObj);
		menuLogic.ScreenTransition("Loading");		
		yield return true;
	}
}
