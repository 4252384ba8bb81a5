/*
 * Drives the two-player battle HUD by reading each UnitPlayer's health and power and each Dots
 * component's fire and radiation flags every frame, then mapping them onto NGUI-style UISprite
 * fill amounts and colours. Start finds every HUD sprite by scene object name, caches them in
 * static fields and resets the throwable and trigger icons. Other code calls the public methods to
 * flash bars, swap trigger images, show a throwable icon or reveal the winner banner. Colour
 * flashes run as coroutines on this MonoBehaviour, and a per-player flag keeps at most one
 * full-power blink loop running.
 */
using System;
using System.Collections;
using UnityEngine;

public class GUIBehavior : MonoBehaviour
{
	//Classes
	private GameLogic gameLogic;
	private UnitPlayer p1;
	private UnitPlayer p2;
	private Dots p1Dots;
	private Dots p2Dots;
	//Initiate Utility
	private String message;
	
	// Health
	public static UISprite p1HpBar;
	public static UISprite p2HpBar;

	public static UISprite p1PowerBar;
	public static UISprite p2PowerBar;

	public static UISprite p1Sprite;
	public static UISprite p2Sprite;

	public static UISprite p1FireSprite;
	public static UISprite p2FireSprite;

	public static UISprite p1RadSprite;
	public static UISprite p2RadSprite;

	public static UISprite p1WinnerSprite;
	public static UISprite p2WinnerSprite;
	
	private Vector3 hpTintColour = new Vector3(0.9f, 0.00f, 0.00f);
	//	Indicates we are running a coroutine to blink the character on the power bar
	//	This stops a new blink starting
	private bool stam1IsBlinking = false;
	private bool stam2IsBlinking = false; 
	
	/// <summary>
	/// RGB targets for TintColour; the alpha is always written as 1 there.
	/// </summary>
	private Vector3 sbFullTintColour = new Vector3(0.00f, 1f, 0.00f);
	private Vector3 sbUsedTintColour = new Vector3(0.9f, 0.00f, 0.00f);
	
	protected float IconSize = 190.0f;
	
	public static Color p1FgTint = Color.white;
	public static Color p2FgTint = Color.white;
	public static Color T3Color = Color.green;
	public static Color T2Color = Color.yellow;
	public static Color T1Color = Color.red;
	
	// Throwable Icons
	public static UISprite[] p1ThrowableSprites = new UISprite[6];
	/// <summary>
	/// Index 0 is the released (up) image and index 1 is the pressed (down) image; the trigger
	/// methods keep exactly one of the pair enabled.
	/// </summary>
	public static UISprite[] p1ThrowTriggerSprite = new UISprite[2];
	public static UISprite[] p2ThrowableSprites = new UISprite[6];
	public static UISprite[] p2ThrowTriggerSprite = new UISprite[2];

	void Start()
	{
		//Initialise Variables
		gameLogic = GameObject.Find("GameLogic").GetComponent<GameLogic>();
		// GameLogic.player1Obj and player2Obj must already be set when this Start runs, and every
		// named scene object below must exist, or GetComponent is called on null.
		p1 = GameLogic.player1Obj.GetComponent<UnitPlayer>();
		p2 = GameLogic.player2Obj.GetComponent<UnitPlayer>();
		p1Dots = GameLogic.player1Obj.GetComponent<Dots>();
		p2Dots = GameLogic.player2Obj.GetComponent<Dots>();

		p1HpBar = GameObject.Find("P1HpBar").GetComponent<UISprite>();
		p2HpBar = GameObject.Find("P2HpBar").GetComponent<UISprite>();

		p1PowerBar = GameObject.Find("P1PowerBar").GetComponent<UISprite>();
		p2PowerBar = GameObject.Find("P2PowerBar").GetComponent<UISprite>();

		p1Sprite = GameObject.Find("P1Portrait").GetComponent<UISprite>();
		p2Sprite = GameObject.Find("P2Portrait").GetComponent<UISprite>();

		p1FireSprite = GameObject.Find("P1Fire").GetComponent<UISprite>();
		p2FireSprite = GameObject.Find("P2Fire").GetComponent<UISprite>();

		p1RadSprite = GameObject.Find("P1Rad").GetComponent<UISprite>();
		p2RadSprite = GameObject.Find("P2Rad").GetComponent<UISprite>();

		p1WinnerSprite = GameObject.Find("P1WinSprite").GetComponent<UISprite>();
		p2WinnerSprite = GameObject.Find("P2WinSprite").GetComponent<UISprite>();
		
		Vector3 iconScale = new Vector3(IconSize, IconSize, 1);
		p1ThrowTriggerSprite[0] = GameObject.Find("P1TriggerUp").GetComponent<UISprite>();
		p1ThrowTriggerSprite[1] = GameObject.Find("P1TriggerDown").GetComponent<UISprite>();
		p2ThrowTriggerSprite[0] = GameObject.Find("P2TriggerUp").GetComponent<UISprite>();
		p2ThrowTriggerSprite[1] = GameObject.Find("P2TriggerDown").GetComponent<UISprite>();
		p1ThrowableSprites[0] = GameObject.Find("P1sRubbleSprite").GetComponent<UISprite>();
		p1ThrowableSprites[1] = GameObject.Find("P1fRubbleSprite").GetComponent<UISprite>();
		p1ThrowableSprites[2] = GameObject.Find("P1rRubbleSprite").GetComponent<UISprite>();
		p1ThrowableSprites[3] = GameObject.Find("P1lRubbleSprite").GetComponent<UISprite>();
		p1ThrowableSprites[4] = GameObject.Find("P1CarSprite").GetComponent<UISprite>();
		p1ThrowableSprites[5] = GameObject.Find("P1HouseSprite").GetComponent<UISprite>();
		p2ThrowableSprites[0] = GameObject.Find("P2sRubbleSprite").GetComponent<UISprite>();
		p2ThrowableSprites[1] = GameObject.Find("P2fRubbleSprite").GetComponent<UISprite>();
		p2ThrowableSprites[2] = GameObject.Find("P2rRubbleSprite").GetComponent<UISprite>();
		p2ThrowableSprites[3] = GameObject.Find("P2lRubbleSprite").GetComponent<UISprite>();
		p2ThrowableSprites[4] = GameObject.Find("P2CarSprite").GetComponent<UISprite>();
		p2ThrowableSprites[5] = GameObject.Find("P2HouseSprite").GetComponent<UISprite>();
		
		// Portrait sprite names are built as lowercase unit name + "Icon" + matNum, e.g. unitName
		// "Rex" with matNum 2 gives "rexIcon2".
		p1Sprite.spriteName = p1.unitName.ToLower() + "Icon" + p1.matNum;
		p2Sprite.spriteName = p2.unitName.ToLower() + "Icon" + p2.matNum;
		p1Sprite.transform.localScale = iconScale;
		p2Sprite.transform.localScale = iconScale;

		// Starts with no throwable shown and both triggers in the released state.
		DeactivateThrowableBar(1);
		DeactivateThrowableBar(2);

		TriggerReleased(1);
		TriggerReleased(2);
	}

	public void TriggerPressed(int playerNum)
	{
		// Any playerNum other than 1 is treated as player 2.
		if (playerNum == 1)
		{
			p1ThrowTriggerSprite[0].enabled = false;
			p1ThrowTriggerSprite[1].enabled = true;
		}
		else
		{
			p2ThrowTriggerSprite[0].enabled = false;
			p2ThrowTriggerSprite[1].enabled = true;
		}
	}

	public void TriggerReleased(int playerNum)
	{
		if (playerNum == 1)
		{
			p1ThrowTriggerSprite[0].enabled = true;
			p1ThrowTriggerSprite[1].enabled = false;
		}
		else
		{
			p2ThrowTriggerSprite[0].enabled = true;
			p2ThrowTriggerSprite[1].enabled = false;
		}
	}

	public void DeactivateThrowableBar(int playerNum)
	{
		if (playerNum == 1)
		{
			p1ThrowableSprites[0].enabled = false;
			p1ThrowableSprites[1].enabled = false;
			p1ThrowableSprites[2].enabled = false;
			p1ThrowableSprites[3].enabled = false;
			p1ThrowableSprites[4].enabled = false;
			p1ThrowableSprites[5].enabled = false;
		}
		else
		{
			p2ThrowableSprites[0].enabled = false;
			p2ThrowableSprites[1].enabled = false;
			p2ThrowableSprites[2].enabled = false;
			p2ThrowableSprites[3].enabled = false;
			p2ThrowableSprites[4].enabled = false;
			p2ThrowableSprites[5].enabled = false;
		}
	}

	/// <summary>
	/// Hides all six icons before enabling one, so only the chosen throwable shows. throwableNum
	/// must be 0–5; any other value throws IndexOutOfRangeException after the icons are already
	/// hidden.
	/// </summary>
	public void ActivateThrowableBar(int playerNum, int throwableNum)
	{
		if (playerNum == 1)
		{
			p1ThrowableSprites[0].enabled = false;
			p1ThrowableSprites[1].enabled = false;
			p1ThrowableSprites[2].enabled = false;
			p1ThrowableSprites[3].enabled = false;
			p1ThrowableSprites[4].enabled = false;
			p1ThrowableSprites[5].enabled = false;
			p1ThrowableSprites[throwableNum].enabled = true;
		}
		else
		{
			p2ThrowableSprites[0].enabled = false;
			p2ThrowableSprites[1].enabled = false;
			p2ThrowableSprites[2].enabled = false;
			p2ThrowableSprites[3].enabled = false;
			p2ThrowableSprites[4].enabled = false;
			p2ThrowableSprites[5].enabled = false;
			p2ThrowableSprites[throwableNum].enabled = true;
		}
	}

	//Main Update. Updates UI.
	void Update()
	{
		// Health
		p1HpBar.fillAmount = p1.health / p1.stats[0, 0];
		p2HpBar.fillAmount = p2.health / p2.stats[0, 0];
		
		// Power is squeezed into the 0.5–0.75 fill range: empty gives 0.5, half gives 0.625 and
		// full gives 0.75.
		p1PowerBar.fillAmount = (p1.power / p1.stats[0,1]) * 0.25f + 0.5f;
		p2PowerBar.fillAmount = (p2.power / p2.stats[0,1]) * 0.25f + 0.5f;

		// Fill amount serves as an on/off switch here: 1 shows the status icon and 0 hides it.
		if (p1Dots.fireActive) {
			p1FireSprite.fillAmount = 1.0f;
		} else {
			p1FireSprite.fillAmount = 0.0f;
		}
		if (p2Dots.fireActive) {
			p2FireSprite.fillAmount = 1.0f;
		} else {
			p2FireSprite.fillAmount = 0.0f;
		}
		
		if (p1Dots.radActive) {
			p1RadSprite.fillAmount = 1.0f;
		} else {
			p1RadSprite.fillAmount = 0.0f;
		}
		if (p2Dots.radActive) {
			p2RadSprite.fillAmount = 1.0f;
		} else {
			p2RadSprite.fillAmount = 0.0f;
		}

		// Starts the blink only on an exact match with stats[0, 1]; without the flag check a new
		// coroutine would start every frame while power stays full.
		if (p1.power == p1.stats[0,1] && !stam1IsBlinking){
			stam1IsBlinking = true;
			StartCoroutine(Blink(p1, p1PowerBar));
		}
		
		if (p2.power == p2.stats[0, 1] && !stam2IsBlinking) {
			stam2IsBlinking = true; 
			StartCoroutine(Blink(p2, p2PowerBar));
		}
	}

	/// <summary>
	/// Loops while power stays full, waiting for each full green tint cycle to finish before
	/// checking again. A cycle runs at speed 1, so it takes about two seconds. Once power changes,
	/// it clears the matching flag (player 1 or otherwise player 2) and ends.
	/// </summary>
	private IEnumerator Blink(UnitPlayer player, UISprite sprite) {
		while (true)
		{
			if (player.power != player.stats[0, 1])
			{
				if (player.playerNum == 1)
				{
					stam1IsBlinking = false;
				}
				else
				{
					stam2IsBlinking = false;
				}
				break;

			}
			else
			{
				yield return StartCoroutine(TintColour(sprite, sbFullTintColour, 1));
			}
		}
	}

	//	Show the "Winner" sprite based on which player won
	public void ActivateGameOver()
	{
		// Reads GameLogic.winner; any playerNum other than 1 shows player 2's banner.
		if (GameLogic.winner.GetComponent<UnitPlayer>().playerNum == 1)
		{
			p1WinnerSprite.enabled = true;
		}
		else
		{
			p2WinnerSprite.enabled = true;
		}

	}
	
	//	Drain health indicates that you've taken damage
	public void DrainHealth(int playerNum)
	{
		//	Tint the health bar red when damage is taken
		switch (playerNum)
		{
			case 1:
				StartCoroutine(TintColour(p1HpBar, hpTintColour, 5));
				break;
			case 2:
				StartCoroutine(TintColour(p2HpBar, hpTintColour, 5));
				break;
		}
	}
	
	public void DrainStamina(int playerNum)
	{
		//	Tint the power bar red when power is used
		switch (playerNum)
		{
			case 1:
				StartCoroutine(TintColour(p1PowerBar, sbUsedTintColour, 5));
				break;
			case 2:
				StartCoroutine(TintColour(p2PowerBar, sbUsedTintColour, 5));
				break;
		}
	}
	
	// Tint colour to the given colour and back to normal
	IEnumerator TintColour(UISprite sprite, Vector3 colour, float tintSpeed = 5)
	{
		float t = 0;
		Color startColour = Color.white;
		Vector3 sVec = new Vector3(startColour.r, startColour.g, startColour.b);
		Vector3 cVec = sVec;
		while(true)
		{
			t += Time.deltaTime * tintSpeed;
			cVec = Vector3.Lerp(sVec, colour, t);
			sprite.color = new Color(cVec.x, cVec.y, cVec.z, 1);
			// Checking after writing the colour means the frame that passes t = 1 still draws the
			// clamped end colour.
			if(t >= 1)
				break;

			yield return null;
		}
		t = 0;
		while(true)
		{
			t += Time.deltaTime * tintSpeed;
			cVec = Vector3.Lerp(colour, sVec, t);
			sprite.color = new Color(cVec.x, cVec.y, cVec.z, 1);
			if(t >= 1)
				break;
			
			yield return null;
		}
		sprite.color = startColour;
		yield return true;	// IEnumerator
	}
}
