/*
 * Sets up and ends a match. On load it spawns each player's chosen character and colour from
 * GlobalSettings at the Player1Spawn and Player2Spawn objects, and every frame it publishes the
 * distance between them through a static field. EndGame records the winner, disables both players'
 * input and ragdolls the loser. It then starts loading the MainMenu scene in the background with
 * activation held back, and waits for a confirm press before letting that scene activate.
 */
using UnityEngine;
using System.Collections;

public class GameLogic : MonoBehaviour {

	public GUIBehavior gui;
	public static GameObject player1Obj = null;
	public static GameObject player2Obj = null;

	public static Vector3 lPlayer = Vector3.zero;
	public static Vector3 rPlayer = Vector3.zero;
	public static Vector3 globalGravity = new Vector3 (0, -10, 0);
	public static float playerDist = 0;

	public static GameObject winner = null;
	public static int winnerNum = 0;
	public static bool gameOver = false;
	public static bool gamePaused = false;

	public CameraBehavior camBehavior = null;
	
	// Use this for initialization
	void Awake () 
	{
		camBehavior = Camera.main.GetComponent<CameraBehavior>();
		Screen.showCursor = false;
		
		gui = GetComponent<GUIBehavior>();
		// Static flags outlive scene loads, so they are reset for each new match.
		gameOver = false;
		gamePaused = false;
		GameObject player1Spawns = GameObject.Find("Player1Spawn");
		GameObject player2Spawns = GameObject.Find("Player2Spawn");

		player1Obj = SpawnPlayer(GlobalSettings.p1Character, player1Spawns, 1, GlobalSettings.p1CharMat);
		player2Obj = SpawnPlayer(GlobalSettings.p2Character ,player2Spawns, 2, GlobalSettings.p2CharMat);
	}

	void Update()
	{
		playerDist = Vector3.Distance(player1Obj.transform.position, player2Obj.transform.position);
	}
	
	/// <summary>
	/// character must name a prefab under Resources/Player, which is why CharacterMenu stores the
	/// result of GetSelection, "Robot" or "Yeti", rather than "Random".
	/// </summary>
	private GameObject SpawnPlayer(string character, GameObject spawnPoint, int playerNum, int matNum)
	{
		GameObject Player = Instantiate(Resources.Load("Player/" + character) as GameObject, spawnPoint.transform.position, spawnPoint.transform.rotation) as GameObject; 
		UnitPlayer unitPlayer = Player.GetComponent<UnitPlayer>();

		unitPlayer.SetPlayer(playerNum, matNum, character);
		Player.AddComponent<PlayerInputEventListener>();
		
		return Player;
	}
	
	public void EndGame(GameObject winnerObj)
	{
		UnitPlayer winnerUnit = winnerObj.GetComponent<UnitPlayer>();
		winnerNum = winnerUnit.playerNum;
		winner = winnerObj;
		gameOver = true;
		GlobalSettings.SkipToCharScreen = true;

		player1Obj.GetComponent<PlayerInputEventListener>().enabled = false;
		player2Obj.GetComponent<PlayerInputEventListener>().enabled = false;

		// Only the loser is ragdolled; a winnerNum other than 1 or 2 ragdolls nobody.
		switch(winnerNum)
		{
			case 1:
				player2Obj.GetComponent<UnitPlayer>().SetRagdoll();
				break;
			case 2:
				player1Obj.GetComponent<UnitPlayer>().SetRagdoll();
				break;
		}

		player1Obj.GetComponent<UnitPlayer>().anim.speed = 1;
		player2Obj.GetComponent<UnitPlayer>().anim.speed = 2;

		StartCoroutine(load());
		StartCoroutine(EndMatch());
	}
	
	private IEnumerator EndMatch()
	{
		gui.ActivateGameOver();

		yield return new WaitForSeconds(2);

		camBehavior.StartGameOver();

		while(true)
		{
			// A press before the load coroutine has set async is ignored and polling continues;
			// the scene activates only on a press that arrives once async exists.
			if(Input.GetButton("p1A") || Input.GetButton("p2A") || Input.GetButton("p1X") || Input.GetButton("p2X") || Input.GetKey(KeyCode.Space))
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

	private AsyncOperation async = null;

	private IEnumerator load()
	{
		Debug.LogWarning("ASYNC LOAD STARTED - DO NOT EXIT PLAY MODE UNTIL SCENE LOADS... UNITY WILL CRASH");
		async = Application.LoadLevelAsync("MainMenu");
		async.allowSceneActivation = false;

		yield return async;
	}

	public void ActivateScene(){
		async.allowSceneActivation = true;
	}
}
