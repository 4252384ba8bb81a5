/*
 * Runs a help screen that pages through six background images and offers Back, Next and Exit
 * buttons. Both players' static input events drive it: stick moves highlight a button or turn a
 * page, an attack or jump release activates the highlighted button, and holding the utility button
 * returns to the title. A single hasInput flag locks input while a button animation plays, and
 * each move coroutine clears that flag after 0.2 seconds.
 */
using UnityEngine;
using System.Collections;

public class TutorialMenu : MonoBehaviour {
	private MenuLogic menuLogic;
	
	private enum eMenuStates { MS_Back = 0, MS_Next, MS_Exit, MS_Max };
	private eMenuStates eCurrentState = eMenuStates.MS_Next;
	private bool backPress;
	private bool backActive;
	/// <summary>
	/// Input lock: while it is true, stick moves and StartSelect are ignored, but Select does not
	/// check it.
	/// </summary>
	private bool hasInput;
	private bool debug;

	/// <summary>
	/// A 1-based page index; UpdateGUI turns 3 into the sprite name loadingscreen3.
	/// </summary>
	private int ScreenNum = 1;
	private int totalScreens = 6;

	/// <summary>
	/// Each button holds three objects: 0 is normal, 1 is hover and 2 is pressed, and the setBtn
	/// methods show exactly one of them.
	/// </summary>
	public GameObject[] backBtn = new GameObject[3];
	public GameObject[] nextBtn = new GameObject[3];
	public GameObject[] exitBtn = new GameObject[3];

	private UISprite bgSprite;
	
	/// <summary>
	/// The events are static, so the matching removals in OnDisable stop a disabled menu from
	/// reacting.
	/// </summary>
	void OnEnable() {
		Player1InputEventManager.onMoveAxis += MoveSelection;
		Player2InputEventManager.onMoveAxis += MoveSelection;
		
		Player1InputEventManager.onUtilityPress += Back;
		Player2InputEventManager.onUtilityPress += Back;

		Player1InputEventManager.onJumpRelease += Select;
		Player2InputEventManager.onJumpRelease += Select;

		Player1InputEventManager.onAttackPress += StartSelect;
		Player2InputEventManager.onAttackPress += StartSelect;
		
		Player1InputEventManager.onAttackRelease += Select;
		Player2InputEventManager.onAttackRelease += Select;
	}
	
	void OnDisable() {
		Player1InputEventManager.onMoveAxis -= MoveSelection;
		Player2InputEventManager.onMoveAxis -= MoveSelection;
		
		Player1InputEventManager.onUtilityPress -= Back;
		Player2InputEventManager.onUtilityPress -= Back;

		Player1InputEventManager.onJumpRelease -= Select;
		Player2InputEventManager.onJumpRelease -= Select;

		Player1InputEventManager.onAttackPress -= StartSelect;
		Player2InputEventManager.onAttackPress -= StartSelect;
		
		Player1InputEventManager.onAttackRelease -= Select;
		Player2InputEventManager.onAttackRelease -= Select;
	}
	
	/// <summary>
	/// Input stays locked for the first second, until StartDelay releases it.
	/// </summary>
	void Start() {
		menuLogic = GameObject.Find("MenuLogic").GetComponent<MenuLogic>();
		bgSprite = GameObject.Find("BgSprite").GetComponent<UISprite>();
		
		hasInput = true;
		UpdateGUI();
		StartCoroutine(StartDelay());
	}
	
	IEnumerator StartDelay() {
		yield return new WaitForSeconds(1f);
		hasInput = false;
	}
	
	/// <summary>
	/// Shows the pressed sprite for the highlighted button and locks input, so the release that
	/// follows in Select acts on that button.
	/// </summary>
	void StartSelect(bool isPress) {
		if(!hasInput) {
			hasInput = true;
		switch(eCurrentState) {
		case eMenuStates.MS_Next:
			setBtnActive(nextBtn);
			break;
		case eMenuStates.MS_Back:
			setBtnActive(backBtn);
			break;
		case eMenuStates.MS_Exit:
			setBtnActive(exitBtn);
			break;
		}
			}
	}	
	
	/// <summary>
	/// Confirming on Next or Back reruns the move for that state, which turns the page; confirming
	/// on Exit loads the title at once.
	/// </summary>
	void Select(bool isPress) {
		if(isPress) {
			AudioController.Play("Select", GlobalSettings.sfxVolume, 0, 0);
			
			switch(eCurrentState) {
			case eMenuStates.MS_Back:
				StartCoroutine(moveDown());
				break;
			case eMenuStates.MS_Next:
				StartCoroutine(moveUp());
				break;
			case eMenuStates.MS_Exit:
				menuLogic.ScreenTransition("Title");
				break;
			}
		}
	}
	
	void setBtnNorm(GameObject[] btn) {
		btn[0].SetActive(true);
		btn[1].SetActive(false);
		btn[2].SetActive(false);
	}
	
	void setBtnHover(GameObject[] btn) {
		btn[0].SetActive(false);
		btn[1].SetActive(true);
		btn[2].SetActive(false);
	}
	
	void setBtnActive(GameObject[] btn) {
		btn[0].SetActive(false);
		btn[1].SetActive(false);
		btn[2].SetActive(true);
	}

	void StateTransition(eMenuStates newState) {
		if(debug) { Debug.Log("Menu Going from " + eCurrentState + " to " + newState); }
		eCurrentState = newState;
	}

	void UpdateGUI() {
		switch(eCurrentState) {
		case eMenuStates.MS_Back:
			setBtnNorm(nextBtn);
			setBtnHover(backBtn);
			setBtnNorm(exitBtn);
			break;
		case eMenuStates.MS_Next:
			setBtnHover(nextBtn);
			setBtnNorm(backBtn);
			setBtnNorm(exitBtn);
			break;
		case eMenuStates.MS_Exit:
			setBtnNorm(nextBtn);
			setBtnNorm(backBtn);
			setBtnHover(exitBtn);
			break;
		}
		
		bgSprite.spriteName = "loadingscreen" + ScreenNum.ToString();
	}
	
	/// <summary>
	/// Right past the threshold in GlobalSettings.settings[0,4] goes to Next and left goes to Back,
	/// while down needs twice that threshold to reach Exit. The first match locks input, so one
	/// call starts at most one move.
	/// </summary>
	public void MoveSelection(float yAxis, float xAxis) {
		if(xAxis > GlobalSettings.settings[0,4] && !hasInput) {
			hasInput = true;
			AudioController.Play("MoveSelection", GlobalSettings.sfxVolume, 0, 0);
			StartCoroutine(moveUp());
		} 
		if(xAxis < -GlobalSettings.settings[0,4] && !hasInput) {
			hasInput = true;
			AudioController.Play("MoveSelection", GlobalSettings.sfxVolume, 0, 0);
			StartCoroutine(moveDown());
		}
		if(yAxis < -GlobalSettings.settings[0,4] * 2 && !hasInput) {
			hasInput = true;
			AudioController.Play("MoveSelection", GlobalSettings.sfxVolume, 0, 0);
			StartCoroutine(moveExit());
		}
	}

	/// <summary>
	/// If Exit is already highlighted, this only flashes its pressed sprite; otherwise it moves the
	/// highlight there. Either way, the redraw after 0.2 seconds restores hover and unlocks input.
	/// </summary>
	IEnumerator moveExit() {
		if(eCurrentState == eMenuStates.MS_Exit) {
			setBtnActive(exitBtn);
		} else {
			StateTransition(eMenuStates.MS_Exit);
			UpdateGUI();
		}
		
		yield return new WaitForSeconds(0.2f);
		UpdateGUI();
		hasInput = false;
	}

	/// <summary>
	/// The page advances only when Next is already highlighted, wrapping from 6 to 1. From another
	/// button, the first move just highlights Next.
	/// </summary>
	IEnumerator moveUp() {
		switch (eCurrentState){
		case eMenuStates.MS_Next:
			setBtnActive(nextBtn);
			ScreenNum++;
			if(ScreenNum > totalScreens) {
				ScreenNum = 1;
			}
			break;
			
		default:
			StateTransition(eMenuStates.MS_Next);
			UpdateGUI();
			break;
		}
		
		yield return new WaitForSeconds(0.2f);
		UpdateGUI();
		hasInput = false;
	}
	
	/// <summary>
	/// Mirrors moveUp: on Back the page steps down, wrapping from 1 to 6.
	/// </summary>
	IEnumerator moveDown() {
		switch (eCurrentState){
		case eMenuStates.MS_Back:
			setBtnActive(backBtn);
			ScreenNum--;
			if(ScreenNum <= 0) {
				ScreenNum = totalScreens;
			}
			break;
			
		default:
			StateTransition(eMenuStates.MS_Back);
			UpdateGUI();
			break;
		}
		
		yield return new WaitForSeconds(0.2f);
		UpdateGUI();
		hasInput = false;
	}
	
	/// <summary>
	/// Utility press events arrive on every frame the button is held, so this sets backPress each
	/// frame and starts only one timer.
	/// </summary>
	public void Back(bool isPress) {
		backPress = true;
		if(!backActive) {
			backActive = true;
			AudioController.Play("Back", GlobalSettings.sfxVolume, 0, 0);
			StartCoroutine(BackTimer());
		}
	}
	
	/// <summary>
	/// Clears backPress each frame and exits if it was not set again, so an early release cancels.
	/// Holding for 0.5 seconds plays the sound again and returns to the title.
	/// </summary>
	IEnumerator BackTimer() {
		float t = 0.5f;
		while(true) {
			backPress = false;
			yield return null;
			t -= Time.deltaTime;
			if(t <= 0) {
				AudioController.Play("Back", GlobalSettings.sfxVolume, 0, 0);
				menuLogic.ScreenTransition("Title");
				break;
			} else if(backPress) {
				yield return null;
			} else {
				break;
			}
		}
		backActive = false;
		yield return true;
	}
}
