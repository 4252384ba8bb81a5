/*
 * Drives a controller-navigated audio settings screen with three rows: a music slider, a sound
 * effects slider and a back button. Both players' move, jump, attack and utility events feed the
 * same handlers. While no row is selected, vertical movement cycles the highlighted row. A jump or
 * attack press selects the row; after that, horizontal movement nudges its slider and a utility
 * press deselects it. Each handler first claims the shared hasInput lock, and a coroutine clears
 * it after a delay, so a held stick or button fires one step at a time. UpdateGUI redraws the
 * buttons and slider thumbs from eCurrentState and haveSelection after each change.
 */
using UnityEngine;
using System.Collections;

public class SettingsScreen : MonoBehaviour {
		
	/// <summary>
	/// moveUp and moveDown only ever move between Music, Sfx and Back, and UpdateGUI draws nothing
	/// for Reset.
	/// </summary>
	private enum eSettingsStates
	{
		SS_Music,
		SS_Sfx,
		SS_Back,
		SS_Reset,
		SS_Max,
	};
	
	bool backPress;
	bool backActive;
		
	/// <summary>
	/// True while a row is entered for editing; it switches the stick from row movement on the y
	/// axis to slider adjustment on the x axis.
	/// </summary>
	bool haveSelection;
	/// <summary>
	/// Shared lock: whichever handler accepts an input sets it, and the coroutine that handler
	/// starts clears it, so only one action is in progress at a time.
	/// </summary>
	bool hasInput;
	public bool debug;
	MenuLogic menuLogic;
	eSettingsStates eCurrentState;
	
	/// <summary>
	/// Each row's art is three objects, and the setBtn helpers keep exactly one of them enabled:
	/// index 0 normal, 1 hover, 2 pressed.
	/// </summary>
	GameObject[] musicBtn = new GameObject[3];
	GameObject[] sfxBtn = new GameObject[3];
	GameObject[] backBtn = new GameObject[3];
	
	UISlider musicSlider;
	UISlider sfxSlider;
	
	/// <summary>
	/// Press events start a selection and release events finish it.
	/// </summary>
	void OnEnable()
	{
		Player1InputEventManager.onMoveAxis += MoveSelection;
		Player2InputEventManager.onMoveAxis += MoveSelection;
		Player1InputEventManager.onUtilityPress += Back;
		Player2InputEventManager.onUtilityPress += Back;
		Player1InputEventManager.onJumpPress += StartSelect;
		Player2InputEventManager.onJumpPress += StartSelect;
		Player1InputEventManager.onAttackPress += StartSelect;
		Player2InputEventManager.onAttackPress += StartSelect;
		Player1InputEventManager.onJumpRelease += Select;
		Player2InputEventManager.onJumpRelease += Select;
		Player1InputEventManager.onAttackRelease += Select;
		Player2InputEventManager.onAttackRelease += Select;
	}
	/// <summary>
	/// Removes every subscription made in OnEnable so a disabled screen stops reacting to input.
	/// </summary>
	void OnDisable()
	{
		Player1InputEventManager.onMoveAxis -= MoveSelection;
		Player2InputEventManager.onMoveAxis -= MoveSelection;
		Player1InputEventManager.onUtilityPress -= Back;
        Player2InputEventManager.onUtilityPress -= Back;
		Player1InputEventManager.onJumpPress -= StartSelect;
		Player2InputEventManager.onJumpPress -= StartSelect;
		Player1InputEventManager.onAttackPress -= StartSelect;
		Player2InputEventManager.onAttackPress -= StartSelect;
		Player1InputEventManager.onJumpRelease -= Select;
		Player2InputEventManager.onJumpRelease -= Select;
		Player1InputEventManager.onAttackRelease -= Select;
		Player2InputEventManager.onAttackRelease -= Select;
	}
	// Use this for initialization
	void Start () {
		
		// Every object is looked up by its scene name, so renaming one in the scene means changing
		// the matching string here.
		menuLogic = GameObject.Find("MenuLogic").GetComponent<MenuLogic>();
		musicBtn[0] =  GameObject.Find("musicNorm");
		musicBtn[1] = GameObject.Find("musicHover");
		musicBtn[2] = GameObject.Find("musicPressed");
		sfxBtn[0] = GameObject.Find("sfxNorm");
		sfxBtn[1] = GameObject.Find("sfxHover");
		sfxBtn[2] = GameObject.Find("sfxPressed");
		backBtn[0] = GameObject.Find("backNorm");
		backBtn[1] = GameObject.Find("backHover");
		backBtn[2] = GameObject.Find("backPressed");
		
		musicSlider = GameObject.Find("musicSlider").GetComponent<UISlider>();
		sfxSlider = GameObject.Find("sfxSlider").GetComponent<UISlider>();
		
		musicSlider.onValueChange += onMusicChange;
		sfxSlider.onValueChange += onSfxChange;
		
		// The sliders start at the stored volumes from GlobalSettings rather than at their scene
		// values.
		musicSlider.sliderValue = GlobalSettings.musicVolume;
		sfxSlider.sliderValue = GlobalSettings.sfxVolume;
		
		UpdateGUI();		
	}
	
	/// <summary>
	/// Ignores amt and reads the slider directly, so the stored music volume and the "Music" audio
	/// category track the slider's value.
	/// </summary>
	void onMusicChange(float amt)
	{
		GlobalSettings.musicVolume = musicSlider.sliderValue;
		AudioController.SetCategoryVolume("Music", GlobalSettings.musicVolume);
	}
	void onSfxChange(float amt)
	{
		GlobalSettings.sfxVolume = sfxSlider.sliderValue;
		AudioController.SetCategoryVolume("SFX", GlobalSettings.sfxVolume);
	}
	
	void setBtnNorm(GameObject[] btn)
	{
		btn[0].SetActive(true);
		btn[1].SetActive(false);
		btn[2].SetActive(false);
	}
	void setBtnHover(GameObject[] btn)
	{
		btn[0].SetActive(false);
		btn[1].SetActive(true);
		btn[2].SetActive(false);
	}
	void setBtnActive(GameObject[] btn)
	{
		btn[0].SetActive(false);
		btn[1].SetActive(false);
		btn[2].SetActive(true);
	}
	
	/// <summary>
	/// A utility press leaves an entered row. It acts only when a row is selected and no input is
	/// pending, then plays the back sound, redraws and holds the lock for 0.5 s. With nothing
	/// selected it does nothing; leaving the screen goes through Select on the Back row.
	/// </summary>
	public void Back(bool isPress)
	{
		if(isPress)
		{
			if(haveSelection && !hasInput)
			{
				hasInput = true;
				haveSelection = false;
				AudioController.Play("Back", GlobalSettings.sfxVolume, 0f, 0f);
				UpdateGUI();
				StartCoroutine(inputDelay());
				

			}
		}
	}
	
	IEnumerator BackTimer()
	{
		float t = 0.5f;
		while(true)
		{
			backPress = false;
			yield return null;
			t -= Time.deltaTime;
			if(t <= 0)
			{
				AudioController.Play("Back", GlobalSettings.sfxVolume, 0f, 0f);
				menuLogic.ScreenTransition("Title");
				break;
			}
			else
			{
				if(backPress)
				{
					yield return null;
				}
				else
				{
					break;
				}
			}
			
		}
		hasInput = false;
		backActive = false;
		yield return true;
	}
	
	public void MoveSelection(float yAxis, float xAxis)
	{
		// Compares against GlobalSettings.settings[0,4] on both sides of zero; vertical input
		// counts only with no row selected, horizontal input only with one selected.
		if(yAxis > GlobalSettings.settings[0,4] && !haveSelection && !hasInput)
		{
			hasInput = true;
			AudioController.Play("MoveSelection", GlobalSettings.sfxVolume, 0f, 0f);
			StartCoroutine(moveUp());
		}
		if(yAxis < -GlobalSettings.settings[0,4] && !haveSelection && !hasInput)
		{
			hasInput = true;
			AudioController.Play("MoveSelection", GlobalSettings.sfxVolume, 0f, 0f);
			StartCoroutine(moveDown());
		}
		if(xAxis > GlobalSettings.settings[0,4] && haveSelection && !hasInput)
		{
			hasInput = true;
			// Passing |xAxis| makes the step size follow how far the stick is pushed.
			StartCoroutine(moveSliderUp(Mathf.Abs(xAxis)));
		}
		if(xAxis < -GlobalSettings.settings[0,4] && haveSelection && !hasInput)
		{
			hasInput = true;
			StartCoroutine(moveSliderDown(Mathf.Abs(xAxis)));
		}
	}
	
	/// <summary>
	/// Moves the selected slider up by 0.005 times the stick deflection, clamped to 0..1; for
	/// example, a full push from 0.998 gives 1.003, which clamps to 1. The 0.001 s wait releases
	/// the lock about a frame later, so a held stick keeps stepping. The Back and Reset rows only
	/// take the delay.
	/// </summary>
	IEnumerator moveSliderUp(float amount)
	{
		switch(eCurrentState)
		{
			case eSettingsStates.SS_Music:
				musicSlider.sliderValue = Mathf.Clamp01(musicSlider.sliderValue + 0.005f * amount);
				break;
			case eSettingsStates.SS_Sfx:
				sfxSlider.sliderValue = Mathf.Clamp01(sfxSlider.sliderValue + 0.005f * amount);
				break;
			case eSettingsStates.SS_Back:
				break;
			case eSettingsStates.SS_Reset:
				break;
		}
		yield return new WaitForSeconds(0.001f);
		hasInput = false;
	}
	/// <summary>
	/// Mirror of moveSliderUp; for example, a deflection of 0.5 from 0.4 gives 0.4 - 0.0025 =
	/// 0.3975, and results below 0 clamp to 0.
	/// </summary>
	IEnumerator moveSliderDown(float amount)
	{
		switch(eCurrentState)
		{
			case eSettingsStates.SS_Music:
				musicSlider.sliderValue = Mathf.Clamp01(musicSlider.sliderValue - 0.005f * amount);
				break;
			case eSettingsStates.SS_Sfx:
				sfxSlider.sliderValue = Mathf.Clamp01(sfxSlider.sliderValue - 0.005f * amount);
				break;
			case eSettingsStates.SS_Back:
				break;
			case eSettingsStates.SS_Reset:
				break;
		}
		yield return new WaitForSeconds(0.001f);
		hasInput = false;
	}
	
	/// <summary>
	/// Up steps Sfx to Music and Back to Sfx, and wraps Music round to Back. The 0.2 s wait before
	/// unlocking sets the repeat rate of a held stick.
	/// </summary>
	IEnumerator moveUp()
	{
		switch(eCurrentState)
		{
			case eSettingsStates.SS_Music:
				StateTransition(eSettingsStates.SS_Back);
				break;
			case eSettingsStates.SS_Sfx:
				StateTransition(eSettingsStates.SS_Music);
				break;
			case eSettingsStates.SS_Back:
				StateTransition(eSettingsStates.SS_Sfx);
				break;
			case eSettingsStates.SS_Reset:
				StateTransition(eSettingsStates.SS_Back);
				break;
		}
			UpdateGUI();
		yield return new WaitForSeconds(0.2f);
		hasInput = false;
	}
	
	/// <summary>
	/// Down steps Music to Sfx to Back and wraps Back round to Music.
	/// </summary>
	IEnumerator moveDown()
	{
		switch(eCurrentState)
		{
			case eSettingsStates.SS_Music:
				StateTransition(eSettingsStates.SS_Sfx);
				break;
			case eSettingsStates.SS_Sfx:
				StateTransition(eSettingsStates.SS_Back);
				break;
			case eSettingsStates.SS_Back:
				StateTransition(eSettingsStates.SS_Music);
				break;
			case eSettingsStates.SS_Reset:
				StateTransition(eSettingsStates.SS_Music);
				break;
		}
		UpdateGUI();
		yield return new WaitForSeconds(0.2f);
		hasInput = false;
	}
	
	void StateTransition(eSettingsStates newState)
	{
		if(debug)
		{
		Debug.Log("Menu Going from " + eCurrentState + " to " + newState);
		}
		eCurrentState = newState;
	}
	
	/// <summary>
	/// The current row shows pressed art and a pressed thumb when selected, or hover art and a
	/// hovered thumb otherwise. Every other row is reset to normal with both of its thumb messages
	/// set to false. Each thumb state is switched off before the other is switched on, and the
	/// Reset state changes nothing.
	/// </summary>
	void UpdateGUI()
	{
		switch(eCurrentState)
		{
		case eSettingsStates.SS_Music:
			if(haveSelection)
			{
				setBtnActive(musicBtn);
				musicSlider.thumb.BroadcastMessage("OnHover", false);
				musicSlider.thumb.BroadcastMessage("OnPress", true);
			}
			else
			{
				setBtnHover(musicBtn);
				musicSlider.thumb.BroadcastMessage("OnPress", false);
				musicSlider.thumb.BroadcastMessage("OnHover", true);
			}
			sfxSlider.thumb.BroadcastMessage("OnPress", false);
			sfxSlider.thumb.BroadcastMessage("OnHover", false);
			setBtnNorm(sfxBtn);
			setBtnNorm(backBtn);
			break;
		case eSettingsStates.SS_Sfx:
			if(haveSelection)
			{
				setBtnActive(sfxBtn);
				sfxSlider.thumb.BroadcastMessage("OnHover", false);
				sfxSlider.thumb.BroadcastMessage("OnPress", true);
			}
			else
			{
				setBtnHover(sfxBtn);
				sfxSlider.thumb.BroadcastMessage("OnPress", false);
				sfxSlider.thumb.BroadcastMessage("OnHover", true);
			}
			musicSlider.thumb.BroadcastMessage("OnPress", false);
			musicSlider.thumb.BroadcastMessage("OnHover", false);
			setBtnNorm(musicBtn);
			setBtnNorm(backBtn);
			break;
		case eSettingsStates.SS_Back:
			// The Back row has no slider, so only its button art changes.
			if(haveSelection)
			{setBtnActive(backBtn);}else{setBtnHover(backBtn);}
			sfxSlider.thumb.BroadcastMessage("OnPress", false);
			sfxSlider.thumb.BroadcastMessage("OnHover", false);
			musicSlider.thumb.BroadcastMessage("OnPress", false);
			musicSlider.thumb.BroadcastMessage("OnHover", false);
			
			setBtnNorm(musicBtn);
			setBtnNorm(sfxBtn);
			break;
		case eSettingsStates.SS_Reset:
			break;
		}
	}
	
	/// <summary>
	/// Press half of a selection: marks the current row selected, redraws it pressed, plays the
	/// select sound and locks input for 0.5 s. It is ignored when a row is already selected or
	/// while the lock is held.
	/// </summary>
	void StartSelect(bool isPress)
	{
		if(isPress)
		{
			if(!haveSelection && !hasInput)
			{
				hasInput = true;
				haveSelection = true;
				UpdateGUI();
				AudioController.Play("Select", GlobalSettings.sfxVolume, 0f, 0f);
				StartCoroutine(inputDelay());
				
			}
		}
	}
	
	/// <summary>
	/// Release half: marks the row selected without checking the lock. On the Back row it plays the
	/// back sound and asks MenuLogic for the Title screen; on every row it then plays the select
	/// sound and locks input for 0.5 s.
	/// </summary>
	void Select(bool isPress)
	{
		if(isPress)
		{
			hasInput = true;
			haveSelection = true;
			switch(eCurrentState)
			{
			case eSettingsStates.SS_Music:
				break;
			case eSettingsStates.SS_Sfx:
				break;
			case eSettingsStates.SS_Back:
				AudioController.Play("Back", GlobalSettings.sfxVolume, 0f, 0f);
				menuLogic.ScreenTransition("Title");
				break;
			case eSettingsStates.SS_Reset:
				break;
			}
			AudioController.Play("Select", GlobalSettings.sfxVolume, 0f, 0f);
			StartCoroutine(inputDelay());
		}
	}
	
	/// <summary>
	/// Clears the shared lock half a second after a button handler started it.
	/// </summary>
	IEnumerator inputDelay()
	{
		
		yield return new WaitForSeconds(0.5f);
		hasInput = false;
	}

}
