/*
 * Runs the title menu: both players' stick and button events move a highlight around a loop of
 * five entries and open the chosen one through MenuLogic. MoveSelection claims the hasInput lock
 * and starts moveUp or moveDown. These change eCurrentState through StateTransition, redraw with
 * UpdateGUI and release the lock after 0.2 s. A jump or attack press shows the highlighted button
 * pressed, and a release plays the select sound and requests that entry's screen.
 */
using UnityEngine;
using System.Collections;

public class TitleMenu : MonoBehaviour {
	
	/// <summary>
	/// The declaration order differs from the navigation order; moveUp and moveDown cycle Play,
	/// Settings, Tutorial, Credits, Exit.
	/// </summary>
	enum eMenuStates
	{
		MS_Play,
		MS_Settings,
		MS_Credits,
		MS_Exit,
		MS_Tutorial,
		MS_Max,
	};
	
	MenuLogic menuLogic;
	eMenuStates eCurrentState;
	/// <summary>
	/// Shared lock set by MoveSelection and StartSelect and cleared by moveUp and moveDown.
	/// </summary>
	bool hasInput;
	
	bool up;
	bool down;
	
	bool debug;
	
	/// <summary>
	/// Each array holds three objects for one entry, and the setBtn helpers keep exactly one
	/// enabled: index 0 normal, 1 hover, 2 pressed. Being public, these arrays are filled in the
	/// inspector rather than found by name.
	/// </summary>
	public GameObject[] startBtn = new GameObject[3];
	public GameObject[] optionsBtn = new GameObject[3];
	public GameObject[] creditsBtn = new GameObject[3];
	public GameObject[] exitBtn = new GameObject[3];
	public GameObject[] tutorialBtn = new GameObject[3];
	
	/// <summary>
	/// Both players drive the same handlers, with presses starting a selection and releases
	/// completing it.
	/// </summary>
	void OnEnable()
	{
		Player1InputEventManager.onMoveAxis += MoveSelection;
		Player2InputEventManager.onMoveAxis += MoveSelection;
		Player1InputEventManager.onJumpPress += StartSelect;
		Player2InputEventManager.onJumpPress += StartSelect;
		Player1InputEventManager.onJumpRelease += Select;
		Player2InputEventManager.onJumpRelease += Select;
		Player1InputEventManager.onAttackPress += StartSelect;
		Player2InputEventManager.onAttackPress += StartSelect;
		Player1InputEventManager.onAttackRelease += Select;
		Player2InputEventManager.onAttackRelease += Select;
	}
	void OnDisable()
	{
		Player1InputEventManager.onMoveAxis -= MoveSelection;
		Player1InputEventManager.onJumpPress -= StartSelect;
		Player2InputEventManager.onMoveAxis -= MoveSelection;
		Player2InputEventManager.onJumpPress -= StartSelect;
		Player1InputEventManager.onJumpRelease -= Select;
		Player2InputEventManager.onJumpRelease -= Select;
		Player1InputEventManager.onAttackPress -= StartSelect;
		Player2InputEventManager.onAttackPress -= StartSelect;
		Player1InputEventManager.onAttackRelease -= Select;
		Player2InputEventManager.onAttackRelease -= Select;
	}
	void Start () {
		menuLogic = GameObject.Find("MenuLogic").GetComponent<MenuLogic>();
		UpdateGUI();
	}
	
	/// <summary>
	/// Runs on any press event without reading isPress; only when unlocked does it take the lock
	/// and show the highlighted entry's pressed art.
	/// </summary>
	void StartSelect(bool isPress)
	{
		if(!hasInput)
		{
			hasInput = true;
			switch(eCurrentState)
			{
			case eMenuStates.MS_Play:
				setBtnActive(startBtn);
				break;
			case eMenuStates.MS_Settings:
				setBtnActive(optionsBtn);
				break;
			case eMenuStates.MS_Tutorial:
				setBtnActive(tutorialBtn);
				break;
			case eMenuStates.MS_Credits:
				setBtnActive(creditsBtn);
				break;
			case eMenuStates.MS_Exit:
				setBtnActive(exitBtn);
				break;
			}
		}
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
	/// Highlights the current entry and resets the other four to normal; it runs from Start and
	/// after every move.
	/// </summary>
	void UpdateGUI()
	{
		switch(eCurrentState)
		{
		case eMenuStates.MS_Play:
			setBtnHover(startBtn);
			setBtnNorm(optionsBtn);
			setBtnNorm(creditsBtn);
			setBtnNorm(exitBtn);
			setBtnNorm(tutorialBtn);
			break;
		case eMenuStates.MS_Settings:
			setBtnNorm(startBtn);
			setBtnHover(optionsBtn);
			setBtnNorm(creditsBtn);
			setBtnNorm(exitBtn);
			setBtnNorm(tutorialBtn);
			break;
		case eMenuStates.MS_Tutorial:
			setBtnNorm(startBtn);
			setBtnNorm(optionsBtn);
			setBtnNorm(creditsBtn);
			setBtnNorm(exitBtn);
			setBtnHover(tutorialBtn);
			break;
		case eMenuStates.MS_Credits:
			setBtnNorm(startBtn);
			setBtnNorm(optionsBtn);
			setBtnHover(creditsBtn);
			setBtnNorm(exitBtn);
			setBtnNorm(tutorialBtn);
			break;
		case eMenuStates.MS_Exit:
			setBtnNorm(startBtn);
			setBtnNorm(optionsBtn);
			setBtnNorm(creditsBtn);
			setBtnHover(exitBtn);
			setBtnNorm(tutorialBtn);
			break;
		}
	}
	
	/// <summary>
	/// On release, plays the select sound and passes the highlighted entry's screen name to
	/// MenuLogic, without checking the lock.
	/// </summary>
	void Select(bool isPress)
	{
		if(isPress)
		{
			
			AudioController.Play("Select", GlobalSettings.sfxVolume, 0f, 0f);
			switch(eCurrentState)
			{
			case eMenuStates.MS_Play:
				menuLogic.ScreenTransition("CharacterSelect");
				break;
			case eMenuStates.MS_Settings:
				menuLogic.ScreenTransition("Settings");
				break;
			case eMenuStates.MS_Tutorial:
				menuLogic.ScreenTransition("Tutorial");
				break;
			case eMenuStates.MS_Credits:
				menuLogic.ScreenTransition("Credits");
				break;
			case eMenuStates.MS_Exit:
				menuLogic.ScreenTransition("Exit");
				break;
			}
		}
	}
	
	/// <summary>
	/// Up walks the loop backwards, Settings to Play and Play round to Exit. The 0.2 s wait before
	/// unlocking spaces out steps while the stick is held.
	/// </summary>
	IEnumerator moveUp()
	{
		switch(eCurrentState)
		{
			case eMenuStates.MS_Play:
				StateTransition(eMenuStates.MS_Exit);
				break;
			case eMenuStates.MS_Settings:
				StateTransition(eMenuStates.MS_Play);
				break;
			case eMenuStates.MS_Tutorial:
				StateTransition(eMenuStates.MS_Settings);
				break;
			case eMenuStates.MS_Credits:
				StateTransition(eMenuStates.MS_Tutorial);
				break;
			case eMenuStates.MS_Exit:
				StateTransition(eMenuStates.MS_Credits);
				break;
		}
		UpdateGUI();
		yield return new WaitForSeconds(0.2f);
		hasInput = false;
	}
	
	/// <summary>
	/// Down walks Play, Settings, Tutorial, Credits, Exit and wraps Exit round to Play.
	/// </summary>
	IEnumerator moveDown()
	{
		switch(eCurrentState)
		{
			case eMenuStates.MS_Play:
				StateTransition(eMenuStates.MS_Settings);
				break;
			case eMenuStates.MS_Settings:
				StateTransition(eMenuStates.MS_Tutorial);
				break;
			case eMenuStates.MS_Tutorial:
				StateTransition(eMenuStates.MS_Credits);
				break;
			case eMenuStates.MS_Credits:
				StateTransition(eMenuStates.MS_Exit);
				break;
			case eMenuStates.MS_Exit:
				StateTransition(eMenuStates.MS_Play);
				break;
		}
		UpdateGUI();
		yield return new WaitForSeconds(0.2f);
		hasInput = false;
	}
	
	/// <summary>
	/// Only the y axis is used: past the GlobalSettings.settings[0,4] threshold in either
	/// direction, it plays the move sound and steps the highlight. The lock stops a held stick from
	/// starting another step before the current one finishes.
	/// </summary>
	public void MoveSelection(float yAxis, float xAxis)
	{
		if(yAxis > GlobalSettings.settings[0,4] && !hasInput)
		{
			hasInput = true;
			AudioController.Play("MoveSelection", GlobalSettings.sfxVolume, 0f, 0f);
			StartCoroutine(moveUp());
		}
		if(yAxis < -GlobalSettings.settings[0,4] && !hasInput)
		{
			hasInput = true;
			AudioController.Play("MoveSelection", GlobalSettings.sfxVolume, 0f, 0f);
			StartCoroutine(moveDown());
		}
	}
	
	void StateTransition(eMenuStates newState)
	{
		if(debug)
		{
		Debug.Log("Menu Going from " + eCurrentState + " to " + newState);
		}
		eCurrentState = newState;
	}
}
