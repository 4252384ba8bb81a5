/*
 * Runs one player's cursor on the character select screen. It spawns a preview model of the
 * current option, cycles Robot, Yeti and Random with horizontal stick input, and steps between two
 * colour materials with vertical input. The aim stick rotates the preview, and jump and utility
 * presses lock or clear the choice. Each state change rebuilds the preview through
 * StateTransition, which reapplies the colour through ChangeColour, then notifies CharacterMenu
 * through UpdateGUI. The selectors read each other through charMenu, so a colour change or random
 * pick that would match the other player's character and colour is flipped to the other colour.
 */
using UnityEngine;
using System.Collections;

public class CharacterSelector : MonoBehaviour
{
	public enum eSelection
	{
	  PS_Robot,
	  PS_Yeti,
	  PS_Random,
	  PS_Max,
	};
	
	public eSelection eCurrentState;
	public CharacterMenu charMenu;
	private UISprite sprite;
	
	private PlayerSelctionBehav player;
	private GameObject robotObj;
	private GameObject yetiObj;
	private GameObject randomObj;
	
	public GameObject spawnBase;
	public GameObject spawnAncor;
	public GameObject spawnPoint;
	public GameObject selectObj;
	/// <summary>
	/// Colour index, wrapped into the range 1 to 2 by ChangeColour and appended to the material
	/// resource names.
	/// </summary>
	public int materialNum = 1;
	
	
	/// <summary>
	/// True while a move or colour change is in progress; MoveSelection ignores stick input until
	/// the running coroutine clears it.
	/// </summary>
	private bool hasInput = false;
	private bool up = false;
	private bool down = false;
	private bool debug = false;
	public  bool haveSelection = false;
	
	public int playerNum = 0;
	/// <summary>
	/// "Robot", "Yeti" or "Random" for the current preview, or for Random the character last rolled
	/// by RandomCharacter; the two selectors compare it to detect colour clashes.
	/// </summary>
	public string spawnName;
	
	void OnEnable()
	{
		StartCoroutine(StartDelay());
	}
	
	/// <summary>
	/// Removing a handler that is not subscribed is harmless for C# events, which matters because
	/// LateUpdate calls this every frame once loading starts.
	/// </summary>
	void OnDisable()
	{
		switch(playerNum)
		{
		case 1:
			Player1InputEventManager.onAimAxis -= RotSelection;
			Player1InputEventManager.onMoveAxis -= MoveSelection;
			Player1InputEventManager.onJumpPress -= Select;
			Player1InputEventManager.onUtilityPress-= Back;
			break;
		case 2:
			Player2InputEventManager.onAimAxis -= RotSelection;
			Player2InputEventManager.onMoveAxis -= MoveSelection;
			Player2InputEventManager.onJumpPress -= Select;
			Player2InputEventManager.onUtilityPress-= Back;
			break;
		}
	}
	
	/// <summary>
	/// Waits 0.2 seconds before finding the stand object and subscribing to this player's input
	/// events. A playerNum other than 1 or 2 subscribes nothing, so that selector ignores all
	/// input.
	/// </summary>
	private IEnumerator StartDelay()
	{
		yield return new WaitForSeconds(0.2f);
		switch(playerNum)
		{
		case 1:
			spawnBase = GameObject.Find("p1Stand");
			Player1InputEventManager.onAimAxis += RotSelection;
			Player1InputEventManager.onMoveAxis += MoveSelection;
			Player1InputEventManager.onJumpPress += Select;
			Player1InputEventManager.onUtilityPress+= Back;
			break;
		case 2:
			spawnBase = GameObject.Find("p2Stand");
			Player2InputEventManager.onAimAxis += RotSelection;
			Player2InputEventManager.onMoveAxis += MoveSelection;
			Player2InputEventManager.onJumpPress += Select;
			Player2InputEventManager.onUtilityPress+= Back;
			break;
		}
	}
	
	void Awake()
	{
		sprite = GetComponentInChildren<UISprite>();
		robotObj = Resources.Load("Player/Robot") as GameObject;
		yetiObj = Resources.Load("Player/Yeti") as GameObject;
		randomObj = Resources.Load("Player/RandomObj") as GameObject;
	}
	
	// Use this for initialization
	void Start () 
	{
		selectObj = Instantiate(robotObj, spawnPoint.transform.position, spawnPoint.transform.rotation) as GameObject;
		eCurrentState = eSelection.PS_Robot;
		hasInput = true;
		
		// The Robot preview is placed first, then moveUp advances the state from Robot to Yeti, so
		// the cursor actually begins on Yeti at x 0. hasInput is set beforehand so stick input
		// stays blocked until that move's 0.2 second wait ends.
		StartCoroutine(moveUp());
	}
	
	void LateUpdate()
	{
		UpdateSpawn();
		if(charMenu.levelLoading == true)
		{	
			OnDisable();
		}
	}
	
	/// <summary>
	/// Keeps the preview under the player's half of the screen. The anchor sits at viewport x 0.25
	/// for player 1 and 0.75 for player 2 (0.25 + 0.5), 0.2 up, and 22.7 units in front of the
	/// camera. The preview takes the anchor's x and z while keeping its own height.
	/// </summary>
	private void UpdateSpawn()
	{
		Vector3 ancorPoint = new Vector3(0.25f, 0.2f, 22.7f);
		ancorPoint.x = playerNum == 2 ? ancorPoint.x + 0.5f : ancorPoint.x;
		if (spawnAncor)
		{
			spawnAncor.transform.position =Camera.main.ViewportToWorldPoint(ancorPoint);
		}
		
		ancorPoint = spawnAncor.transform.position;
		ancorPoint.y = selectObj.transform.position.y;
		selectObj.transform.position = ancorPoint;
	}
	
	//ON PRESSES
	private IEnumerator moveUp()
	{
		Vector3 newPosi = Vector3.zero;
		newPosi.y = -256;
		switch (eCurrentState)
		{
		case eSelection.PS_Robot:
			StateTransition(eSelection.PS_Yeti);
			newPosi.x = 0;
			gameObject.transform.localPosition = newPosi;
			break;
		case eSelection.PS_Yeti:
			StateTransition(eSelection.PS_Random);
			newPosi.x = 120;
			gameObject.transform.localPosition = newPosi;
			break;
		case eSelection.PS_Random:
			StateTransition(eSelection.PS_Robot);
			newPosi.x = -120;
			gameObject.transform.localPosition = newPosi;
			break;
		}
		charMenu.UpdateGUI();
		// Clearing hasInput only after 0.2 seconds limits a held stick to one step per 0.2
		// seconds.
		yield return new WaitForSeconds(0.2f);
		hasInput = false;
	}
	
	private IEnumerator moveDown()
	{
		Vector3 newPosi = Vector3.zero;
		newPosi.y = -256;
		switch (eCurrentState)
		{
		case eSelection.PS_Robot:
			StateTransition(eSelection.PS_Random);
			newPosi.x = 120;
			gameObject.transform.localPosition = newPosi;
			break;
		case eSelection.PS_Yeti:
			StateTransition(eSelection.PS_Robot);
			newPosi.x = -120;
			gameObject.transform.localPosition = newPosi;
			break;
		case eSelection.PS_Random:
			StateTransition(eSelection.PS_Yeti);
			newPosi.x = 0;
			gameObject.transform.localPosition = newPosi;
			break;
		}
		charMenu.UpdateGUI();
		yield return new WaitForSeconds(0.2f);
		hasInput = false;
	}
	
	/// <summary>
	/// The vertical axis comes first in the parameters. Input is ignored once the player has locked
	/// a choice. Each check sets hasInput, so at most one action starts per call, with right before
	/// left before down before up. Right steps forward, left steps back, and down and up change
	/// materialNum by -1 and +1, which ChangeColour wraps. The threshold is
	/// GlobalSettings.settings[0,4].
	/// </summary>
	private void MoveSelection(float yAxis, float xAxis)
	{
		if(haveSelection == false)
		{
			if(xAxis > GlobalSettings.settings[0,4] && hasInput == false)
			{
				hasInput = true;
				AudioController.Play("MoveSelection", GlobalSettings.sfxVolume);
				StartCoroutine(moveUp());
			}
			if(xAxis < -GlobalSettings.settings[0,4] && hasInput == false)
			{
				hasInput = true;
				AudioController.Play("MoveSelection", GlobalSettings.sfxVolume);
				StartCoroutine(moveDown());
			}
			if(yAxis < -GlobalSettings.settings[0,4] && hasInput == false)
			{
				hasInput = true;
				AudioController.Play("MoveSelection", GlobalSettings.sfxVolume);
				StartCoroutine(ChangeColour(materialNum-1));
			}
			if(yAxis > GlobalSettings.settings[0,4] && hasInput == false)
			{
				hasInput = true;
				AudioController.Play("MoveSelection", GlobalSettings.sfxVolume);
				StartCoroutine(ChangeColour(materialNum+1));
			}
		}
	}
	
	private void RotSelection(float yAxis, float xAxis)
	{
		// Each aim event turns the stand, the spawn point and the preview about the y axis by
		// -xAxis degrees; the spawn point's rotation carries over to the next preview
		// StateTransition creates.
		spawnBase.transform.Rotate (new Vector3(0, -xAxis, 0));
		spawnPoint.transform.Rotate (new Vector3(0, -xAxis, 0));
		selectObj.transform.Rotate (new Vector3(0, -xAxis, 0));
	}
	
	/// <summary>
	/// isPress only controls the sound; a press while a choice is already locked does nothing.
	/// </summary>
	private void Select(bool isPress)
	{
		if(haveSelection == false)
		{
			if(isPress == true)
			{
				AudioController.Play("Select", GlobalSettings.sfxVolume);
			}
			
			haveSelection = true;
			charMenu.UpdateGUI();
			if(player != null && player.anim != null)
			{
				player.anim.SetBool("Taunt", true);
			}
		}
	}
	
	/// <summary>
	/// Unlike Select this runs whether or not a choice is locked, and CharacterMenu's Back also
	/// runs on the same press.
	/// </summary>
	private void Back(bool isPress)
	{
		haveSelection = false;
		charMenu.UpdateGUI();
		if(isPress == true)
		{
			AudioController.Play("Back", GlobalSettings.sfxVolume);
		}
		if(player != null && player.anim != null)
		{
			player.anim.SetBool("Taunt", false);
		}
	}
	
	/// <summary>
	/// Replaces the preview. The old model is destroyed and the prefab for the new state is spawned
	/// at the spawn point with its current rotation. A PlayerSelctionBehav is added and kept in
	/// player for the taunt animation and material swap. ChangeColour then re-applies the current
	/// materialNum to the new model.
	/// </summary>
	private void StateTransition(eSelection newState)
	{
		if(debug == true)
		{
			Debug.Log("Menu Going from " + eCurrentState + " to " + newState);
		}
		eCurrentState = newState;
		
		if(selectObj)
		{
			Destroy(selectObj);
		}
		
		switch(eCurrentState)
		{
		case eSelection.PS_Robot:
			selectObj = Instantiate(robotObj, spawnPoint.transform.position, spawnPoint.transform.rotation) as GameObject;
			spawnName = "Robot";
			break;
		case eSelection.PS_Yeti:
			selectObj = Instantiate(yetiObj, spawnPoint.transform.position, spawnPoint.transform.rotation) as GameObject;
			spawnName = "Yeti";
			break;
		case eSelection.PS_Random:
			selectObj = Instantiate(randomObj, spawnPoint.transform.position, spawnPoint.transform.rotation) as GameObject;
			spawnName = "Random";
			break;
		}
		player = selectObj.AddComponent<PlayerSelctionBehav>();
		StartCoroutine(ChangeColour(materialNum));
	}
	
	/// <summary>
	/// For Random a new roll happens on every call, and that roll may also change materialNum.
	/// </summary>
	public string GetSelection()
	{
		switch(eCurrentState)
		{
		case eSelection.PS_Robot:
			return "Robot";
		case eSelection.PS_Yeti:
			return "Yeti";
		case eSelection.PS_Random:
			return RandomCharacter();
		default:
			return RandomCharacter();
		}
	}
	
	private string RandomCharacter()
	{
		// Random.Range with integer bounds excludes the upper bound, so this yields 0 or 1.
		switch(Random.Range(0, 2))
		{
		case 0:
			spawnName = "Robot";
			break;
		case 1:
			spawnName = "Yeti";
			break;
		default:
			spawnName = "Robot";
			break;
		}
		
		// Example: player 1 has Robot in colour 1, and player 2 rolls Robot while also on colour
		// 1, so player 2's materialNum flips to 2. This selector is itself p1 or p2, so its own
		// fields take part in the comparison.
		if(charMenu.p1.spawnName == charMenu.p2.spawnName && charMenu.p1.materialNum == charMenu.p2.materialNum)
		{
			materialNum = (materialNum == 2) ? 1 : 2;
		}
		return spawnName;
	}
	
	public IEnumerator ChangeColour(int num)
	{
		// On Random there is no model colour to change, so only the debounce wait runs.
		if(eCurrentState == eSelection.PS_Random)
		{
			yield return new WaitForSeconds(0.2f);
			hasInput = false;
			yield break;
		}

		// num wraps into 1 to 2 and is then flipped if it would give both players the same
		// character and colour. Example: both players on Yeti, the other on colour 1, and this one
		// pressing up from 2. The 3 wraps to 1, clashes, and becomes 2 again.
		if(num > 2)
		{
			num = 1;
		}
		else if(num < 1)
		{
			num = 2;
		}
		
		materialNum = num;
		
		if(charMenu.p1.spawnName == charMenu.p2.spawnName && charMenu.p1.materialNum == charMenu.p2.materialNum)
		{
			materialNum = (materialNum == 2) ? 1 : 2;
		}
		
		// Renderer.materials returns a copy of the array, so the edits take effect only when it is
		// assigned back below. Robot swaps slot 0, and Yeti swaps slots 0 and 2 with its body and
		// hair materials.
		Material[] renderMats = player.GetComponent<UnitPlayer>().plyrRenderer.GetComponent<SkinnedMeshRenderer>().materials;
		switch(eCurrentState)
		{
		case eSelection.PS_Robot:
			renderMats[0] = Resources.Load("Player/Materials/Robot" + materialNum) as Material;
			break;
		case eSelection.PS_Yeti:
			renderMats[0] = Resources.Load("Player/Materials/Yeti" + materialNum) as Material;
			renderMats[2] = Resources.Load("Player/Materials/YetiHair" + materialNum) as Material;
			break;
		case eSelection.PS_Random:
			break;
		}
		
		player.GetComponent<UnitPlayer>().plyrRenderer.GetComponent<SkinnedMeshRenderer>().materials = renderMats;
		
		yield return new WaitForSeconds(0.2f);
		hasInput = false;
	}
}
