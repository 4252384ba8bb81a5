/*
 * Drives one fighting-game player character on top of Unit. Controller calls (Move, Aim, Attack,
 * Jump, Block, GrabThrow, Utility) become animator parameters, rigidbody motion and coroutines,
 * and eCurrentState plus the can* flags decide which calls have any effect. StateTransition is the
 * central switch, and entering PS_Ready restores the movement and action flags. Attacks run
 * ComboTimer, which starts CheckHit sweeps that damage the opponent or break scenery while getHits
 * stays true. Pickups find objects by tag, swap in throwable prefabs and parent them to the right
 * hand until ThrowObject launches them along the aim stick. Incoming damage goes through
 * TakeDamage into a stun or RagdollBlast, and GetUp later removes the limb physics that SetRagdoll
 * added; StopAllCoroutines cancels all running work at once, so callers restart PowerRegen
 * afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitPlayer : Unit 
{
	/// <summary>
	/// Material variant index, appended to resource names in SetPlayer, the outline methods and the
	/// blood prefab path loaded in Start.
	/// </summary>
	public int matNum = 1;

	public GameObject plyrRenderer;
	public int playerNum = 1;
	public float animSpeed = 1f;
	/// <summary>
	/// Downward force added in every Update on top of normal physics gravity; it is not scaled by
	/// frame time.
	/// </summary>
	public float gravModify = 18000f;

	//player movement info
	public string charName;

	//throwing
	private ThrowArc throwArc;
	/// <summary>
	/// Throwable component of the carried object. It is set during pickup, read by Aim to cap throw
	/// power, and cleared when the object is thrown.
	/// </summary>
	private Throwable currentThrowable;
	

	//ragdoll Stuff
	protected RagdollLimbs ragdollLimbs;

	//Collider Info
	protected float colNormY;
	/// <summary>
	/// The Norm trio is written to the capsule collider by GetUp and the Rag trio by SetRagdoll, as
	/// center height, radius and height.
	/// </summary>
	protected float colNormR;
	protected float colNormH;

	protected float colRagY;
	protected float colRagR;
	protected float colRagH;

	//IK Stuff
	private float ikCastDist = 5f;
	/// <summary>
	/// ikCastDist is the length of the downward foot ray, and ftDet is the largest hit distance at
	/// which FootIK still places the foot.
	/// </summary>
	private float ftDet = 8f;
	public float ftOffSet = 1.2f;

	//Combo STUFF
	private float comboDelay = .1f;
	private float minSpeed = .1f;
	
	//Throw  & pickup stuff
	public GameObject buttWave;

	// public effects
	protected GameObject disDust;
	protected GameObject stunFx;
	protected GameObject sRubble;
	/// <summary>
	/// Slots 0 to 2 are picked by the digit 1, 2 or 3 found in the source object's first material
	/// name, with slot 0 as the fallback.
	/// </summary>
	protected GameObject[] lRubble = new GameObject[3];
	protected GameObject[] lRubbleBroken = new GameObject[3];

	protected GameObject fParticles;
	protected GameObject rParticles;
	
	protected GameObject throwableTrail;
	public GameObject blood;
	/// <summary>
	/// Slots 0 to 3 match material names containing 1 to 4, and slot 4 matches a name containing
	/// "ware"; see largePickup.
	/// </summary>
	protected GameObject[] house = new GameObject[5];
	protected GameObject houseCorpse;
	
	//Enemy STUFF
	protected GameObject opponent;

	public GameObject basicRanged;
	private Vector3 move;

	protected int healthTier;
	protected int combNum	= 0;
	/// <summary>
	/// Hashes compared with AnimatorStateInfo.nameHash. The layer prefix must match the layer being
	/// queried: "Base Layer" hashes are read from layer 0, "upperBod" hashes from layer 1.
	/// </summary>
	protected int jumpState = Animator.StringToHash("Base Layer.Jump");
	protected int hJumpState = Animator.StringToHash("Base Layer.Fall");
	protected int jAttackHoldState = Animator.StringToHash("Base Layer.JAHld");
	protected int jAttackState = Animator.StringToHash("Base Layer.JumpAttack");
	protected int punch1State	= Animator.StringToHash("Base Layer.punch1");
	protected int punch2State	= Animator.StringToHash("Base Layer.punch2");
	protected int punch2Stateb	= Animator.StringToHash("Base Layer.punch2b");
	protected int punch3State	= Animator.StringToHash("Base Layer.punch3");
	protected int landState	= Animator.StringToHash("Base Layer.Land");
	protected int jAttackUpState = Animator.StringToHash("Base Layer.JAUP");

	protected int sUtilityState	= Animator.StringToHash("Base Layer.sUtility");
	protected int hUtilityState	= Animator.StringToHash("Base Layer.hUtility");
	protected int fUtilityState	= Animator.StringToHash("Base Layer.fUtility");
	
	protected int grabStateRight = Animator.StringToHash("upperBod.1hGrab");
	protected int hGrabState = Animator.StringToHash("Base Layer.grab2");
	
	protected int throwState	= Animator.StringToHash("upperBod.Throw");
	protected int throwState2	= Animator.StringToHash("Base Layer.throwHeavy");

	protected int attackState2 = Animator.StringToHash("Base Layer.attackHeavy");

	/// <summary>
	/// Set from stick magnitude in Aim, raised to a floor of stats[0, 31] in DrawThrowArc, and
	/// forced to 1 when ThrowObject auto-aims at the opponent.
	/// </summary>
	protected float throwPower = 0;
	/// <summary>
	/// Remaining ragdoll time shared by RagdollBlast. New blasts add to it up to a cap, and the
	/// countdown drains it.
	/// </summary>
	private float blastDurationMod = 0;
	private float grabHeight;
	public float power = 0;
	private float throws = 0;

	//Parameters for Player Performance
	public	bool blocking;
	private bool swing;
	protected bool getHits;
	protected bool inCombo;
	protected bool grounded;
	protected bool grabRight;
	protected bool grabLeft;
	protected bool contAttack;
	protected bool canUtility;
	protected bool canRot;
	public bool canJump;
	protected bool canMove;
	protected bool canSpec;
	protected bool canJumpAttack;
	protected bool ranged;
	protected bool attackPress = false;
	
	//Input
	protected bool jump;
	protected bool grab;
	protected bool dash;
	protected bool block;

	/// <summary>
	/// Axis 1 values come from Move and feed orientation, combos and jumps; axis 2 values come from
	/// Aim and set the throw direction.
	/// </summary>
	protected float xAxis1 = 0;
	protected float yAxis1 = 0;
	protected float xAxis2 = 0;
	protected float yAxis2 = 0;

	//Layers
	private int buildMask;
	private int rubbleMask;
	private int groundMask;
	private int carMask;

	/// <summary>
	/// Footstep latches for Update. A step sound plays only when a foot curve rises to .9 from
	/// below .8, so one step cannot trigger twice.
	/// </summary>
	private bool lFootHit = true;
	private bool rFootHit = true;

	public enum ePlayerStates
	{
		PS_Ready,
		PS_Combat,
		PS_InCombo,
		PS_Dazed,
		PS_Ragdoll,
		PS_GetUp,
		PS_Max,
	};
	
	public ePlayerStates eCurrentState = ePlayerStates.PS_Ready;

	/// <summary>
	/// Each transition clears Ready and IdleTime and resets the animator speed to 1. Only PS_Ready
	/// also resets flags, so every other state keeps whatever flags the caller set before or after
	/// this call.
	/// </summary>
	protected void StateTransition(ePlayerStates newState)
	{		
		anim.SetBool("Ready", false);
		anim.SetFloat("IdleTime", 0);
		
		anim.speed = 1;
		if (debug) {
			Debug.Log("Player "+ playerNum +" Going from " + eCurrentState + " to " + newState);
		}
		eCurrentState = newState;
		switch (eCurrentState) {
		case ePlayerStates.PS_Ready:
			anim.SetBool("Utility", false);
			anim.SetBool("Jump", false);
			
			anim.SetBool("Throw", false);
			anim.SetBool("jAttack", false);
			anim.SetBool("throw2", false);
			
			anim.SetBool("Taunt", false);
			
			anim.SetBool("Ready", true);
			// Ready runs the animator at double speed. Any later transition resets it to 1.
			anim.speed = 2;
			inCombo = false;
			canRot = true;
			canMove = true;
			canJump = true;
			canUtility = true;
			// Clearing hasJumped here lets CheckJump and Block act again, even if a doJump loop is
			// still waiting for landing.
			hasJumped = false;
			canJumpAttack = false;
			break;
		}
	}

	/// <summary>
	/// When ragdolled, everything is cancelled and GetUp is started so the winner stands. During
	/// PS_GetUp the running GetUp is left alone, and in any other state the player goes straight to
	/// Ready.
	/// </summary>
	public void SetWinner()
	{
		anim.SetBool("WIN", true);
		if(eCurrentState == ePlayerStates.PS_Ragdoll) {
			// This also stops PowerRegen and the RagdollBlast countdown, and PowerRegen is not
			// restarted here.
			StopAllCoroutines();
			StartCoroutine(waitToGetUp());
		} else if (eCurrentState != ePlayerStates.PS_GetUp) {
			StateTransition(ePlayerStates.PS_Ready);	
		}
	}

	IEnumerator waitToGetUp()
	{
		yield return StartCoroutine(GetUp());
	}

	public void SetPlayer(int pNum, int mNum, string cName)
	{
		// Renderer.materials hands back a copy of the array, so the edited array has to be
		// assigned back at the end for the change to show.
		Material[] mater = plyrRenderer.GetComponent<SkinnedMeshRenderer>().materials;
		playerNum = pNum;
		matNum = mNum;
		charName = cName;

		switch (charName) {
		case "Yeti":
			// For example, charName "Yeti" with mNum 2 loads "Player/Materials/Yeti2" into slot 0
			// and "Player/Materials/YetiHair2" into slot 2.
			mater[0] = Resources.Load("Player/Materials/" + charName + matNum.ToString()) as Material;
			mater[2] = Resources.Load("Player/Materials/" + "YetiHair" + matNum.ToString()) as Material;
			break;
		default:
			mater[0] = Resources.Load("Player/Materials/" + charName + matNum.ToString()) as Material;
			break;
		}
		
		plyrRenderer.GetComponent<SkinnedMeshRenderer>().materials = mater;
	}
	
	/// <summary>
	/// Replaces the stats table from a spreadsheet whose path is built from unitName and
	/// statsSheet. Row 0 of the result is then read throughout this class by fixed column index.
	/// </summary>
	public override void LoadStats()
	{
		// set stats for player
		stats = ExcelReader.ReadXLS("/Resources/Stats/Player/" + unitName + "Stats" + statsSheet + ".xls", 1f);
		if (debug) {
			// Debug dump of every cell, with the first index labelled Column and the second Row.
			for (int i = 0; i < stats.GetLength(0); i++) {
				for (int j = 0; j < stats.GetLength(1); j++) {
					Debug.Log("Player = " + playerNum + " || Column = " + i + " || Row = " + j + " || Data = " + stats[i, j]);
				}
			}
		}
	}

	/// <summary>
	/// Prefabs are loaded and components cached before base.Awake runs, and the animator layer
	/// weight is set after it.
	/// </summary>
	protected override void Awake()
	{
		throwArc = GetComponentInChildren<ThrowArc>();
		
		//Objects
		stunFx                  = Resources.Load("Player/Particles/blockHit") as GameObject;
		disDust					= Resources.Load("Throwables/Particles/dissolveDust") as GameObject;

		house[0]                = Resources.Load("Throwables/HouseThrow1")as GameObject;
		house[1]                = Resources.Load("Throwables/HouseThrow2")as GameObject;
		house[2]                = Resources.Load("Throwables/HouseThrow3")as GameObject;
		house[3]                = Resources.Load("Throwables/HouseThrow4")as GameObject;
		house[4]                = Resources.Load("Throwables/wHouseThrow")as GameObject;
		houseCorpse				= Resources.Load("Throwables/HouseCorpse")as GameObject;

		sRubble	                = Resources.Load("Throwables/sRubble")as GameObject;

		lRubble[0]              = Resources.Load("Throwables/roofThrow1")as GameObject;
		lRubble[1]              = Resources.Load("Throwables/roofThrow2")as GameObject;
		lRubble[2]              = Resources.Load("Throwables/roofThrow3")as GameObject;

		lRubbleBroken[0]        = Resources.Load("Throwables/lRubble1")as GameObject;
		lRubbleBroken[1]        = Resources.Load("Throwables/lRubble2")as GameObject;
		lRubbleBroken[2]        = Resources.Load("Throwables/lRubble3")as GameObject;
		
		fParticles				= Resources.Load("Throwables/Particles/Fire")as GameObject;
		rParticles				= Resources.Load("Throwables/Particles/Rad")as GameObject;

		throwableTrail			= Resources.Load("Throwables/Particles/throwTrail")as GameObject;

		ragdollLimbs = GetComponent<RagdollLimbs>();
		
		localGrav = GameLogic.globalGravity;

		base.Awake();

		// Full weight on layer 1 lets the upper-body grab and throw states, which are polled on
		// layer 1, override the base layer.
		anim.SetLayerWeight(1, 1);
	}
	
	void OnCollisionEnter(Collision coli)
	{
		// Touching a "people" object only starts eating while the player is in PS_Ready.
		if (coli.gameObject.tag == "people") {
			if (eCurrentState == ePlayerStates.PS_Ready) {
				StartCoroutine(EatPeople(coli.gameObject));
			}
		}
	}

	/// <summary>
	/// Plays the eat sound, pulses eatPpl for one frame and hands the object back to the pool. It
	/// then calls TakeDamage with settings[0, 0], breakBlock -1 and no stun, so blocking never
	/// stops it, and a negative setting would heal and add power.
	/// </summary>
	IEnumerator EatPeople(GameObject ppl)
	{
		AudioController.Play(unitName + "Eat", GlobalSettings.sfxVolume, 0, 0);
		anim.SetBool("eatPpl", true);
		ObjectPool.instance.PoolObject(ppl);
		TakeDamage(GlobalSettings.settings[0, 0], transform, -1, false, 0);
		yield return null;
		anim.SetBool("eatPpl", false);
	}
	
	// Advanced Ragdoll of Player
	public virtual void SetRagdoll()
	{
		// disable animator
		anim.enabled = false;
		// Turning the animator off first means the bones stop being posed by animation and follow
		// the joints added below.
		CapsuleCollider capCol = GetComponent<CapsuleCollider>();

		// Freeing all constraints lets the root body tumble. GetUp freezes rotation again.
		rigidbody.constraints = RigidbodyConstraints.None;

		capCol.radius = colRagR;
		capCol.height = colRagH;
		capCol.center = new Vector3(0, colRagY, 0);

		//connect ragdoll limbs
		AddRagdollComponents(ragdollLimbs.lHip, rigidbody);
		AddRagdollComponents(ragdollLimbs.lKnee, ragdollLimbs.lHip.rigidbody);
		AddRagdollComponents(ragdollLimbs.lFoot, ragdollLimbs.lKnee.rigidbody);
		
		AddRagdollComponents(ragdollLimbs.rHip, rigidbody);
		AddRagdollComponents(ragdollLimbs.rKnee, ragdollLimbs.rHip.rigidbody);
		AddRagdollComponents(ragdollLimbs.rFoot, ragdollLimbs.rKnee.rigidbody);
		
		AddRagdollComponents(ragdollLimbs.lShoulder, rigidbody);
		AddRagdollComponents(ragdollLimbs.lElbow, ragdollLimbs.lShoulder.rigidbody);
		AddRagdollComponents(ragdollLimbs.lHand, ragdollLimbs.lElbow.rigidbody);

		AddRagdollComponents(ragdollLimbs.rShoulder, rigidbody);
        AddRagdollComponents(ragdollLimbs.rElbow, ragdollLimbs.rShoulder.rigidbody);
		AddRagdollComponents(ragdollLimbs.rHand, ragdollLimbs.rElbow.rigidbody);
	}
	
	/// <summary>
	/// Enables the limb collider. The rigidbody and the joint are added only when no rigidbody
	/// exists yet, so repeated ragdolls do not stack joints; a limb that already has a rigidbody
	/// keeps its old joint setup.
	/// </summary>
	private void AddRagdollComponents(GameObject obj, Rigidbody connector)
	{
		obj.collider.enabled = true;
		// add ragdoll componenets
		if (!obj.rigidbody) {
			obj.AddComponent<Rigidbody>();
			CharacterJoint joint = obj.AddComponent<CharacterJoint>();
			// set character joint to be attached to player
			joint.connectedBody = connector;
		}
	}

	/// <summary>
	/// Adds power about once per second by summing frame time, then starts a fresh copy of itself
	/// and exits. For example, stats[0, 2] = 5 and health 50 give 5 * (1/50 + 1) = 5.1. Zero health
	/// skips the gain, but the coroutine still restarts.
	/// </summary>
	IEnumerator PowerRegen()
	{
		float t = 0;

		while (true) {
			t += Time.deltaTime;
			if (t >= 1) {
				if(health != 0)
					AddPower(stats[0, 2] * (1 / health + 1));
				StartCoroutine(PowerRegen());
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Puts the player in PS_GetUp, where TakeDamage returns early. It restores the upright capsule
	/// and rotation lock, straightens the body over about half a second, strips the limb physics
	/// and brings the animator back.
	/// </summary>
	private IEnumerator GetUp()
	{
		StateTransition(ePlayerStates.PS_GetUp);

		CapsuleCollider cap = GetComponent<CapsuleCollider>();

		rigidbody.constraints = RigidbodyConstraints.FreezeRotation;

		cap.radius = colNormR;
		cap.height = colNormH;
		cap.center = new Vector3(0, colNormY, 0);
		
		Quaternion rot = transform.rotation;
		Quaternion targetRot = Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y, 0));
		float fracTime = 0;
		
		while (true) {
			fracTime += Time.deltaTime * 2;
			// Clamping at 1 makes the Lerp land exactly on targetRot, so the upright check below
			// is met after about .5 seconds at most.
			fracTime = Mathf.Clamp01(fracTime);
			transform.rotation = Quaternion.Lerp(rot, targetRot, fracTime);

			if (transform.rotation.eulerAngles == new Vector3(0, transform.rotation.eulerAngles.y, 0)) {
				break;
			}

			yield return null;
		}

		// Each limb here matches one passed to AddRagdollComponents in SetRagdoll.
		RemoveRagdollComponents(ragdollLimbs.lHip);
		RemoveRagdollComponents(ragdollLimbs.lKnee);
		RemoveRagdollComponents(ragdollLimbs.lFoot);
		
		RemoveRagdollComponents(ragdollLimbs.rHip);
		RemoveRagdollComponents(ragdollLimbs.rKnee);
		RemoveRagdollComponents(ragdollLimbs.rFoot);
		
		RemoveRagdollComponents(ragdollLimbs.lShoulder);
		RemoveRagdollComponents(ragdollLimbs.lElbow);
		RemoveRagdollComponents(ragdollLimbs.lHand);

		RemoveRagdollComponents(ragdollLimbs.rShoulder);
		RemoveRagdollComponents(ragdollLimbs.rElbow);
		RemoveRagdollComponents(ragdollLimbs.rHand);
		
		//turn anim back on
		anim.enabled = true;
		anim.SetBool("grab2", false);
		anim.SetBool("Attack", false);
		anim.SetBool("jAttack", false);
		anim.SetBool("dazed", false);
		anim.SetBool("getUp", true);
		// The getUp flag is held for one frame before Ready so the animator sees it, then cleared
		// one frame later.
		yield return null;
		StateTransition(ePlayerStates.PS_Ready);
		yield return null;
		anim.SetBool("getUp", false);
		
		yield return true;
	}
	
	private void RemoveRagdollComponents(GameObject obj)
	{
		// remove ragdoll componenets
		obj.collider.enabled = false;
		// Destroy takes effect at the end of the frame, and the joint is removed along with the
		// rigidbody it depends on.
		Destroy(obj.GetComponent<CharacterJoint>());
		Destroy(obj.GetComponent<Rigidbody>());
	}

	// Use this for initialization
	protected virtual void Start()
	{
		// For example, unitName "Yeti" with matNum 1 loads "YetiBlood1". The opponent's CheckHit
		// spawns this prefab when it lands a hit.
		blood					= Resources.Load(unitName + "Blood" + matNum)as GameObject;

		healthTier = 3;

		// Starts the regen loop that StopAllCoroutines callers have to restart.
		StartCoroutine(PowerRegen());
		
		buildMask = 1 << LayerMask.NameToLayer("Building");
		groundMask = 1 << LayerMask.NameToLayer("ground");
		rubbleMask = 1 << LayerMask.NameToLayer("rubble");
		carMask = 1 << LayerMask.NameToLayer("car");
		
		canUtility = true;
		canSpec = true;
		canJump = true;
		canMove = true;
		canRot = true;

		AudioController.Play(unitName + "Ambi", GlobalSettings.sfxVolume, 0, 0);

		// Player 1 fights player2Obj, and any other playerNum fights player1Obj.
		opponent = playerNum == 1 ? GameLogic.player2Obj : GameLogic.player1Obj;
		// Starting power, still capped by stats[0, 1] in AddPower.
		AddPower(100);
	}

	/// <summary>
	/// Power is capped above at stats[0, 1] but has no floor, so a negative amount can push it
	/// below zero.
	/// </summary>
	private void AddPower(float addPower)
	{
		power += addPower;
		if(power > stats[0,1])
			power = stats[0, 1];
	}

	public override void TakeDamage(float dmg, Transform hitPoint, int breakBlock = 0, bool makeRagdoll = false, float stunTime = .3f, float destroForce = 0f, Vector3 forceMod = new Vector3())
	{
		// Damage is ignored entirely while getting up.
		if (eCurrentState == ePlayerStates.PS_GetUp)
			return;
		// Blocked when blocking with breakBlock 0, or with a value below -1. With breakBlock 1 a
		// block halves damage, 2 takes 80% and plays the break sound, 3 or more takes full damage,
		// and -1 takes full damage with no sound.
		if (!blocking || breakBlock >= 1 || breakBlock == -1) {
			if (blocking && breakBlock == -1) {
			} else if (blocking && breakBlock >= 3) {
				AudioController.Play(unitName + "BlockBroken", GlobalSettings.sfxVolume, 0, 0);
			} else if (blocking && breakBlock == 2) {
				AudioController.Play(unitName + "BlockBroken", GlobalSettings.sfxVolume, 0, 0);
				dmg *= .8f;
			} else if (blocking && breakBlock == 1) {
				// For example, blocking with breakBlock 1 turns 20 damage into 10.
				dmg *= .5f;
			}
			health -= dmg;
			// On death every coroutine stops, the opponent is declared winner and the match ends.
			// No stun or ragdoll follows.
			if (health <= 0) {
				StopAllCoroutines();
				opponent.GetComponent<UnitPlayer>().SetWinner();
				gameLogic.EndGame(opponent);
			} else {
				// Overheal becomes power. With stats[0, 0] = 100 and health 110, health is set
				// back to 100 and power gains 10.
				if (health > stats[0, 0]) {
					float addnHealth = health - stats[0, 0];
					AddPower(addnHealth);
					health = stats[0, 0];
				}
				// Any healing (negative damage) also grants 100 power. Real damage updates the
				// health bar instead.
				if(dmg < 0)
					AddPower(100);
				else
					gameLogic.gui.DrainHealth(playerNum);

				if (makeRagdoll) {
					// A partial block (breakBlock 1 or 2) still takes damage, but gets neither
					// ragdoll nor stun.
					if (!blocking || breakBlock >= 3) {
						StopAllCoroutines();
						StartCoroutine(PowerRegen());

						inCombo = true;
						canRot = false;
						canMove = false;
						canJump = false;
						canUtility = false;
						if (forceMod == Vector3.zero)
							forceMod = Vector3.zero;
						// The force is 500000 times destroForce, so destroForce 0 ragdolls the
						// player for stunTime with no push.
						StartCoroutine(RagdollBlast(500000 * destroForce, stunTime, hitPoint.position, forceMod));
					}
				} else if (stunTime > 0 && eCurrentState != ePlayerStates.PS_Ragdoll) {
					if (!blocking || breakBlock >= 3) {
						StunPlayer(stunTime, hitPoint);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Restarts coroutines so the stun is the only action running, then resolves the carried
	/// object.
	/// </summary>
	public void StunPlayer(float duration, Transform posi)
	{
		StopAllCoroutines();
		StartCoroutine(PowerRegen());
		StartCoroutine(Stun(duration, posi));

		if (carrying1) {
			GameObject obj = carrying1;
			switch (obj.tag) {
			// Heavy objects are dropped. They are unparented, given physics and their Throwable is
			// enabled, as if thrown.
			case "hThrow":
			case "lRubble":
				// turn off thrown anims
				anim.SetBool("grab2", false);
				currentBaseMove = stats[0, 3];
				
				carrying1 = null;
				obj.transform.parent = null;
				if (!obj.collider)
					obj.AddComponent<BoxCollider>();
				if (!obj.rigidbody)
					obj.AddComponent<Rigidbody>();
				
				obj.collider.isTrigger = false;
				obj.collider.enabled = true;
				obj.rigidbody.isKinematic = false;
				obj.GetComponent<Throwable>().enabled = true;
				break;
			// Smaller objects stay in the hand. A Throwable is created to match the tag when
			// missing, kept disabled, and the object is re-pinned to the right hand.
			default:
				currentThrowable = carrying1.GetComponent<Throwable>();
				if (currentThrowable == null) {
					if (carrying1.tag == "car") {
						Car vehicle = carrying1.GetComponent<Car>();
						if (vehicle) {
							vehicle.stopNav();
							Destroy(vehicle);
						}
						ThrowableCar car = carrying1.GetComponent<ThrowableCar>();
						if (!car) {
							carrying1.AddComponent<ThrowableCar>().enabled = false;
						}
					} else if (carrying1.tag == "sRubble") {
						carrying1.AddComponent<ThrowableRubble>().enabled = false;
						carrying1.GetComponent<ThrowableRubble>().size = 1;
					} else if (carrying1.tag == "fRubble") {
						carrying1.AddComponent<ThrowableRubbleFire>().enabled = false;
						carrying1.GetComponent<ThrowableRubble>().size = 1;
					} else if (carrying1.tag == "rRubble") {
						carrying1.AddComponent<ThrowableRubbleRad>().enabled = false;
						carrying1.GetComponent<ThrowableRubble>().size = 2;
					} else if (carrying1.tag == "Building") {
						carrying1.AddComponent<ThrowableRubble>().enabled = false;
						carrying1.GetComponent<ThrowableRubble>().size = 1;
					}
					currentThrowable = carrying1.GetComponent<Throwable>();
				}
				currentThrowable.enabled = false;
				if (carrying1.collider)
					carrying1.collider.enabled = false;
				if (carrying1.rigidbody)
					carrying1.rigidbody.isKinematic = true;
				carrying1.transform.parent = ragdollLimbs.rHand.transform;
				carrying1.transform.localPosition = Vector3.zero;
				carrying1.transform.rotation = ragdollLimbs.rHand.transform.rotation;
				break;
				
			}
		}
	}
	
	/// <summary>
	/// Enters PS_Dazed and feeds the animator the sideways part of the hit direction in local
	/// space, from -1 to 1. For example, a hit straight off the right side gives 1. The dazed flag
	/// lasts one frame, and Ready returns after duration seconds.
	/// </summary>
	IEnumerator Stun(float duration, Transform posi)
	{
		getHits = false;
		anim.SetBool("Ready", false);
		StateTransition(ePlayerStates.PS_Dazed);
		Vector3 loc = transform.InverseTransformPoint(posi.position).normalized;
		anim.SetFloat("hitLocation", loc.x);
		anim.SetBool("dazed", true);
		yield return null;
		anim.SetBool("dazed", false);
		
		yield return new WaitForSeconds(duration);
		StateTransition(ePlayerStates.PS_Ready);

		yield return true;
	}

	void CheckEnterCombat()
	{
		// Together with CheckExitCombat this forms a hysteresis band: combat starts inside
		// settings[0, 2] and ends only beyond settings[0, 2] + settings[0, 3].
		float dist = Vector3.Distance(opponent.transform.position, transform.position);
		   
		if (dist < GlobalSettings.settings[0, 2]) {
			StateTransition(ePlayerStates.PS_Combat);
		}
	}

	void CheckExitCombat()
	{
		float dist = Vector3.Distance(opponent.transform.position, transform.position);
		if (dist > GlobalSettings.settings[0, 2] + GlobalSettings.settings[0, 3]) {
			StateTransition(ePlayerStates.PS_Ready);
		}
	}

	/// <summary>
	/// Aim axes and power are stored unless the player is incapacitated. Power is the stick
	/// magnitude capped at the held throwable's distance, or at 1 with nothing held. For example, x
	/// .6 and y .8 give magnitude 1, which becomes .7 if the distance is .7.
	/// </summary>
	public void Aim(float xAxis, float yAxis)
	{
		switch (eCurrentState) {
			case ePlayerStates.PS_Dazed:
			case ePlayerStates.PS_Ragdoll:
			case ePlayerStates.PS_GetUp:
			break;
		default:
			xAxis2 = xAxis;
			yAxis2 = yAxis;
			Vector2 move = new Vector2(Mathf.Abs(xAxis), Mathf.Abs(yAxis));
			float dist = 1f;
			if(currentThrowable != null)
				dist = currentThrowable.distance;
			throwPower = Mathf.Clamp(move.magnitude, 0, dist);
			break;
		}

		// check min distance for throwing
		if (carrying1) {
			if (Mathf.Abs(xAxis) > GlobalSettings.settings[0, 4] || Mathf.Abs(yAxis) > GlobalSettings.settings[0, 4]) {
				DrawThrowArc();
			} else {
				throwArc.Hide();
			}
		} else {
			throwArc.Hide();
		}
	}

	void DrawThrowArc()
	{
		// Uses the same direction math as ThrowObject: camera anchor space with the stick's y
		// inverted, so the arc matches the real throw.
		Vector3 dir = transform.forward;
		
		if (Mathf.Abs(xAxis2) > GlobalSettings.settings[0, 4] || Mathf.Abs(yAxis2) > GlobalSettings.settings[0, 4]) {
			dir = GameObject.Find("camAncor").transform.TransformDirection(new Vector3(xAxis2, 0, -yAxis2));
			
			// Raising throwPower here also changes the value ThrowObject uses later.
			if(throwPower < stats[0, 31])
				throwPower = stats[0, 31];
			Vector3 vol = dir * throwPower * stats[0, 30];
			
			Vector3 pos = transform.position;
			// The arc is drawn from 18 units above the player's root position.
			pos.y += 18;
			throwArc.Draw(vol, pos);
		}
	}

	// to use controllers ================================
	public void Move(float yAxis, float xAxis)
	{
		// Speed is the stick magnitude clamped to 1, or zero inside the input threshold. For
		// example, x .3 and y .4 give .5.
		Vector2 move = new Vector2(Mathf.Abs(xAxis), Mathf.Abs(yAxis));
		
		if (Mathf.Abs(yAxis) > GlobalSettings.settings[0, 4] || Mathf.Abs(xAxis) > GlobalSettings.settings[0, 4]) {
			speed = Mathf.Clamp(move.magnitude, 0, 1);
		} else {
			speed = 0;
		}
		// avgSpeed is sent before the state check, so the animator gets speed even while dazed.
		anim.SetFloat("avgSpeed", speed);
		switch (eCurrentState) {
			case ePlayerStates.PS_Dazed:
			case ePlayerStates.PS_Ragdoll:
			case ePlayerStates.PS_GetUp:
			break;
		default:
			CheckGround();
			xAxis1 = xAxis;
			yAxis1 = yAxis;
			if (Mathf.Abs(yAxis) > GlobalSettings.settings[0, 4] || Mathf.Abs(xAxis) > GlobalSettings.settings[0, 4]) {
				switch (eCurrentState) {
				case ePlayerStates.PS_Ready:
					anim.SetFloat("yAxis", 0f);
					// Animator speed scales from 3 at zero stick down to 1.5 at full stick.
					anim.speed = 3f - speed * 1.5f;
					
					float dist = Vector3.Distance(opponent.transform.position, transform.position);
					                              
					// Within combat range the player strafes while facing the opponent. Farther
					// away the player turns toward the stick when allowed to.
					if (dist < GlobalSettings.settings[0, 2]) {
						CombatMove();
						CombatOrient();
					} else if (canRot) {
						RoamingOrient(yAxis, xAxis);
					}
					break;
				case ePlayerStates.PS_Combat:
					break;
				case ePlayerStates.PS_InCombo:
					if (canRot) {
						RoamingOrient(yAxis, xAxis);
					}
					break;
				}
				
				
				if (!blocking && canMove) {
					// Moves relative to the camera anchor at currentBaseMove units per second.
					// Blocking or cleared canMove stops translation, but turning above still
					// happens.
					transform.Translate(new Vector3(xAxis, 0f, yAxis) * currentBaseMove * Time.deltaTime, Camera.main.GetComponent<CameraBehavior>().camAncor.transform);
				}
			} else {
				
				switch (eCurrentState) {
				case ePlayerStates.PS_Combat:
					// Letting go of the stick in combat outside a combo zeroes speed, so the idle
					// blend returns.
					if (!inCombo) {
						anim.SetFloat("avgSpeed", 0);
						speed = 0;
					}
					break;
				default:
					break;
				}
			}
			break;
		}
	}

	// for moving/rotation 
	private void CombatOrient(float amt = 25)
	{
		// look to opponent
		Vector3 rotVal;
		// Faces a direction perpendicular to the line between lPlayer and rPlayer. When that line
		// is close to vertical (cross product at .3 or less), the current rotation is kept.
		Vector3 enemyDir = GameLogic.lPlayer - GameLogic.rPlayer;
		Vector3 side = Vector3.Cross(enemyDir.normalized,  Vector3.up);
		
		if (side.magnitude <= .3f)
			rotVal = transform.rotation.eulerAngles;
		else {
			float angle = (Vector3.Angle(-Vector3.forward, side));
			angle = Vector3.Cross((GameLogic.lPlayer-GameLogic.rPlayer).normalized, Vector3.up).x < 0 ? angle : -angle;
			angle += 90;
			
			// Whichever player is left on screen uses the raw angle and the other turns 180
			// degrees further, so the two face each other.
			if(Camera.main.WorldToViewportPoint(GameLogic.player1Obj.transform.position).x < Camera.main.WorldToViewportPoint(GameLogic.player2Obj.transform.position).x) 
				angle = playerNum == 1 ? angle : 180 + angle;
			else 
				angle = playerNum == 2 ? angle : 180 + angle;
			rotVal = new Vector3(0, angle, 0);
		}
		
		// The Slerp factor is frame time times amt. At 60 fps and amt 25, each frame covers about
		// 42% of the remaining turn.
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(rotVal), Time.deltaTime * amt);
	}
	
	// always check camera
	// if yAxis != 0 && xAxis != 0 - then orient player to the direction of input
	private bool RoamingOrient(float yAxis, float xAxis, float amt = 25, float checkDif = 0)
	{
		// roaming orient
		float angle = Vector2.Angle(Vector2.up, new Vector2 (xAxis, yAxis));
		// Vector2.Angle is unsigned from 0 to 180, so the sign of x is applied. For example, x -1
		// and y 0 give 90, which becomes -90, added to the camera anchor's yaw.
		if (xAxis > 0 || xAxis < 0) {
			angle *= new Vector2(xAxis, 0).normalized.x;
		}
		Vector3 ang = Camera.main.GetComponent<CameraBehavior>().camAncor.transform.rotation.eulerAngles;
		
		ang.y += angle;
		float currTime;
		// amt 0 makes the turn snap fully in one call.
		if(amt == 0)
			currTime = 1;
		else
			currTime = Time.deltaTime * amt;
		
		Quaternion targetAng = Quaternion.Slerp(transform.rotation, Quaternion.Euler(ang), currTime);
		float dist = Quaternion.Angle(transform.rotation, targetAng);
		// With a positive checkDif the turn is applied only when this step covers at least that
		// many degrees. Zero or negative values turn whenever the stick is past the threshold. The
		// result tells whether rotation was applied, which ComboTimer uses to detect a direction
		// change.
		if(checkDif > 0) {
			if (Mathf.Abs(xAxis) > GlobalSettings.settings[0, 4] || Mathf.Abs(yAxis) > GlobalSettings.settings[0, 4]) {
				if(dist >= checkDif)
					transform.rotation = targetAng;
				else
					return false;
			} else
				return false;
		} else if(checkDif < 0) {
			if (Mathf.Abs(xAxis) > GlobalSettings.settings[0, 4] || Mathf.Abs(yAxis) > GlobalSettings.settings[0, 4]) {
				transform.rotation = targetAng;
			} else
				return false;
		}
		else {
			if (Mathf.Abs(xAxis) > GlobalSettings.settings[0, 4] || Mathf.Abs(yAxis) > GlobalSettings.settings[0, 4]) {
				transform.rotation = targetAng;
			} else
				return false;
		}
		return true;
	}
	
	// For Player Attacks - enable attackDetect and whnever something is hit - do damage to it
	// MIGHT NOT TURN OFF COLLIDERS IF TOO MANY ARE TOUCHING
	protected IEnumerator CheckHit(Transform posi, float attackDamage, bool ragdoll = false, float stunTime = .3f, float hitDistance = 2, float destroForce = 0, int breakBlock = 0, Vector3 forceMod = new Vector3())
	{
		// Sweeps a sphere around a moving bone every frame while getHits stays true, so the caller
		// decides how long the hit window lasts. The hits list makes each object take one effect
		// per sweep coroutine.
		BetterList<GameObject> hits = new BetterList<GameObject>();
		hits.Clear();
		while (getHits) {

			Collider[] hit = Physics.OverlapSphere(posi.position, hitDistance);
			for (int i = 0; i < hit.Length; i++) {
				// checks for enemy
				if (hit[i].collider.gameObject.layer == playerLayer && hit[i].collider.gameObject == opponent) {
					if (!hits.Contains(hit[i].gameObject)) {
						UnitPlayer op = opponent.GetComponent<UnitPlayer>();
						
						// A blocked hit with breakBlock 0 stuns the attacker for stats[0, 33].
						// StunPlayer calls StopAllCoroutines, which also ends this sweep and the
						// running combo.
						if (op && op.blocking && breakBlock == 0) {
							Instantiate(stunFx, posi.position, posi.rotation);
							AudioController.Play(unitName + "Block", GlobalSettings.sfxVolume, 0, 0);
							
							StunPlayer(stats[0, 33], transform);
						} else {
							GameObject bloodFx = op.blood;
							
							Instantiate(bloodFx, posi.position, posi.rotation);
							op.TakeDamage(attackDamage, posi, breakBlock, ragdoll, stunTime, destroForce, forceMod);
							// The hit sound name ends with the target's matType.
							AudioController.Play(unitName + "Attack" + op.matType, GlobalSettings.sfxVolume, 0, 0);
						}
						hits.Add(hit[i].gameObject);
					}
				}
				
				// Buildings always get the dirt sound. With destroForce 1 or more and the exact
				// Building layer, a gasStation takes damage and any other Building swaps.
				// destroForce 2 or more also pushes the object through smash.
				if (hit[i].collider.tag == "Building") {
					if (!hits.Contains(hit[i].gameObject)) {
						AudioController.Play(unitName + "AttackDirt", GlobalSettings.sfxVolume, 0, 0);
						if (buildMask == 1 << hit[i].collider.gameObject.layer && destroForce >= 1) {
							Building build = hit[i].collider.GetComponent<Building>();
							if (build is gasStation) {
								build.takeDamage(attackDamage);
							} else if (build) {
								build.swap(null);
							}
						}
						hits.Add(hit[i].gameObject);
						if (destroForce >= 2)
							StartCoroutine(smash(posi.position, hit[i].gameObject));
					}
				} else if (hit[i].collider.tag == "BuildingSection") {
					if (!hits.Contains(hit[i].gameObject)) {
						AudioController.Play(unitName + "AttackDirt", GlobalSettings.sfxVolume, 0, 0);
						hits.Add(hit[i].gameObject);
						hit[i].GetComponent<buildingSection>().swap();
					}
				} else if (hit[i].collider.tag == "nuke") {
					if (!hits.Contains(hit[i].gameObject)) {
						AudioController.Play(unitName + "AttackDirt", GlobalSettings.sfxVolume, 0, 0);
						hits.Add(hit[i].gameObject);
						hit[i].GetComponent<nukeSection>().takeDamage(attackDamage);
					}
				}  else if (hit[i].collider.tag == "House") {
					if (!hits.Contains(hit[i].gameObject)) {
						AudioController.Play(unitName + "AttackDirt", GlobalSettings.sfxVolume, 0, 0);
						hits.Add(hit[i].gameObject);

						House houseScript = hit[i].GetComponent<House>();
						if (houseScript) {
							houseScript.swap(null);
						}
					}
				} else if (hit[i].collider.tag == "lRubble") {
					if (!hits.Contains(hit[i].gameObject)) {
						AudioController.Play(unitName + "AttackDirt", GlobalSettings.sfxVolume, 0, 0);
						hits.Add(hit[i].gameObject);
						// With enough force, roof rubble is replaced by the broken prefab chosen
						// from its material name. Digits are checked in the order 1, 2, 3, so a
						// name holding both 1 and 3 uses slot 0.
						if (destroForce >= 1) {
							Vector3 hitPosi = hit[i].gameObject.transform.position;
							Quaternion rot = hit[i].gameObject.transform.rotation;
							
							string sName = hit[i].GetComponentInChildren<MeshRenderer>().materials[0].name;
							
							GameObject rubbleObj;
							if (sName.Contains("1")) {
								rubbleObj = Instantiate(lRubbleBroken[0], hitPosi, rot) as GameObject;
							} else if (sName.Contains("2")) {
								rubbleObj = Instantiate(lRubbleBroken[1], hitPosi, rot) as GameObject;
							} else if (sName.Contains("3")) {
								rubbleObj = Instantiate(lRubbleBroken[2], hitPosi, rot) as GameObject;
							} else {
								rubbleObj = Instantiate(lRubbleBroken[0], hitPosi, rot) as GameObject;
							}
							rubbleObj.transform.parent = null;
							
							
							Destroy(hit[i].gameObject);
						}
					}
				}
			} 
			// One overlap check per frame.
			yield return true;
		}
		yield return true;
	}
	
	// checks for attacks without Transform
	protected IEnumerator CheckHit(Vector3 posi, float attackDamage, bool ragdoll = false, float stun = .3f, float hitDistance = 2, float destroForce = 0, int breakBlock = 0)
	{
		// Fixed-point version used for the jump-attack landing. It reports the attacker's own
		// transform as the hit point, passes no forceMod, plays no hit sound on the opponent and
		// handles only Building and lRubble tags.
		BetterList<GameObject> hits = new BetterList<GameObject>();
		hits.Clear();
		while (getHits) {
			Collider[] hit = Physics.OverlapSphere(posi, hitDistance);
			for (int i = 0; i < hit.Length; i++) {
				// checks for enemy
				if (hit[i].collider.gameObject.layer == playerLayer && hit[i].collider.gameObject == opponent) {
					if (!hits.Contains(hit[i].gameObject)) {
						UnitPlayer op = opponent.GetComponent<UnitPlayer>();
						
						if (op && op.blocking && breakBlock == 0) {
							Instantiate(stunFx, posi, Quaternion.Euler(Vector3.zero));
							AudioController.Play(unitName + "Block", GlobalSettings.sfxVolume, 0, 0);
							
							StunPlayer(stats[0, 33], transform);
						} else {
							GameObject bloodFx = op.blood;
							
							Instantiate(bloodFx, posi, Quaternion.Euler(Vector3.zero));
							op.TakeDamage(attackDamage, transform, breakBlock, ragdoll, stun);
						}
						hits.Add(hit[i].gameObject);
					}
				}
				
				
				// Here smash runs only when the swap branch is not taken. Building is also checked
				// against the hits list before any effect.
				if (hit[i].collider.tag == "Building" && !hits.Contains(hit[i].gameObject)) {
					if (buildMask == 1 << hit[i].collider.gameObject.layer && destroForce >= 1) {
						Building build = hit[i].collider.GetComponent<Building>();
						if (build) {
							build.swap(null);
						}
					} else if (destroForce >= 2)
						StartCoroutine(smash(posi, hit[i].gameObject));
					hits.Add(hit[i].gameObject);
				} else 
					if (hit[i].collider.tag == "lRubble") {
					if (!hits.Contains(hit[i].gameObject)) {
						AudioController.Play(unitName + "AttackDirt", GlobalSettings.sfxVolume, 0, 0);
						hits.Add(hit[i].gameObject);
						if (destroForce >= 1) {
							Vector3 hitPosi = hit[i].gameObject.transform.position;
							Quaternion rot = hit[i].gameObject.transform.rotation;
							
							string sName = hit[i].GetComponentInChildren<MeshRenderer>().materials[0].name;
							
							GameObject rubbleObj;
							if (sName.Contains("1")) {
								rubbleObj = Instantiate(lRubbleBroken[0], hitPosi, rot) as GameObject;
							} else if (sName.Contains("2")) {
								rubbleObj = Instantiate(lRubbleBroken[1], hitPosi, rot) as GameObject;
							} else if (sName.Contains("3")) {
								rubbleObj = Instantiate(lRubbleBroken[2], hitPosi, rot) as GameObject;
							} else {
								rubbleObj = Instantiate(lRubbleBroken[0], hitPosi, rot) as GameObject;
							}
							rubbleObj.transform.parent = null;
							
							
							Destroy(hit[i].gameObject);
						}
					}
				}
			} 
			yield return true;
		}
		yield return true;
	}
	
	/// <summary>
	/// Waits for a physics step, then makes the object dynamic and applies an explosion of force 50
	/// and radius 5. destroyRbody is added once.
	/// </summary>
	IEnumerator smash(Vector3 posi, GameObject obj)
	{
		yield return new WaitForFixedUpdate();
		
		float radius = 5.0F;
		if (obj && obj.rigidbody) {
			obj.rigidbody.isKinematic = false;
			obj.rigidbody.AddExplosionForce(50, posi, radius);
			if (!obj.gameObject.GetComponent<destroyRbody>())
				obj.AddComponent("destroyRbody");
		}
	}
	
	public void Attack(bool isPress)
	{
		// The press is recorded even in blocked states, so CheckContAttack can pick up presses
		// during a running combo.
		attackPress = isPress;
		switch (eCurrentState) {
			case ePlayerStates.PS_InCombo:
			case ePlayerStates.PS_Dazed:
			case ePlayerStates.PS_Ragdoll:
			case ePlayerStates.PS_GetUp:
			break;
		default:
			CheckAttack();
			break;
		}
	}
	
	private void CheckAttack()
	{
		// combNum starts at 2 so the first NextCombo moves it to 0, which makes the first grounded
		// swing punch1. A carried heavy house is thrown instead of attacking.
		if (!inCombo) {
			StateTransition(ePlayerStates.PS_InCombo);
			inCombo = true;
			canRot = false;
			canJump = false;
			canMove = true;
			combNum = 2;
			comboDelay = .1f;
			
			CheckGround();
			
			// Airborne presses start the jump attack, and grounded presses start the normal combo.
			if (!grounded) {
				if (carrying1 && carrying1.tag == "hThrow") {
					StartCoroutine(ThrowObject(carrying1));
				} else {
					NextCombo();
					StartCoroutine(JumpAttack());
				}
			} else {
				if (carrying1 && carrying1.tag == "hThrow") {
					StartCoroutine(ThrowObject(carrying1));
				} else {
					NextCombo();
					StartCoroutine(ComboTimer());
				}
			}
		}
	}
	// Attack while in air
	IEnumerator JumpAttack()
	{
		// The first phase slows the body for about a sixth of a second (t grows three times frame
		// time up to .5). Releasing the attack button in that window turns it into a ground combo.
		float t = 0;
		bool c = true;
		while (true) {
			t += Time.deltaTime * 3f;
			rigidbody.velocity = Vector3.Lerp(rigidbody.velocity, Vector3.zero, t);
			// Reads Unity Input directly with a per-player button name; for example, player 2
			// reads "p2X".
			if (Input.GetButtonUp("p" + playerNum + "X")) {
				c = false;
				StartCoroutine(ComboTimer());
				break;
			} else if (t >= .5f) {
				c = true;
				break;
			}
			
			yield return null;
		}
		
		if (!c) {
			yield return true;
			yield break;
		}
		
		// The second phase holds the body still for about a tenth of a second, then drives it down
		// with an impulse of stats[0, 22].
		canMove = false;
		anim.SetBool("jAttack", true);
		yield return null;
		
		t = 0;
		
		while (true) {
			t += Time.deltaTime * 5f;
			rigidbody.velocity = Vector3.zero;
			if (t >= .5f) {
				break;
			}
			yield return null;
		}
		rigidbody.AddForce(Vector3.down * (stats[0, 22]), ForceMode.Impulse);
		getHits = true;
		// The descending sweep uses half damage, half stun and half radius, and destroForce is
		// reduced by one.
		StartCoroutine(CheckHit(transform, stats[0, 20] * .5f, true, stats[0, 19] * .5f, stats[0, 21] * .5f, stats[0, 23] - 1));
		while (true) {
			CheckGround(.5f);
			if (grounded) {
				AudioController.Play(unitName + "Land", GlobalSettings.sfxVolume, 0, 0);
				anim.SetBool("jAttack", false);
				// Turning getHits off for one frame ends the descending sweep before the
				// full-strength landing sweep starts 3 units above the feet. That sweep gets only
				// about one frame before getHits is cleared again.
				getHits = false;
				yield return null;
				getHits = true;
				
				rigidbody.velocity = Vector3.zero;
				Vector3 posi = transform.position;
				posi.y += 3;
				StartCoroutine(CheckHit(posi, stats[0, 20], true, stats[0, 19], stats[0, 21], stats[0, 23]));
				buttWave.particleSystem.Play();
				yield return null;
				getHits = false;
				// Waits out each jump-attack animation state in turn before returning to Ready.
				yield return StartCoroutine(WaitForStateChange(hJumpState));
				yield return StartCoroutine(WaitForStateChange(jAttackState));
				yield return StartCoroutine(WaitForStateChange(jAttackHoldState));
				yield return StartCoroutine(WaitForStateChange(jAttackUpState));
			
				rigidbody.velocity = Vector3.zero;
				StateTransition(ePlayerStates.PS_Ready);
				break;
			} else
				yield return null;
		}
	}
	
	public void Utility()
	{
		switch (eCurrentState) {
			case ePlayerStates.PS_InCombo:
			case ePlayerStates.PS_Dazed:
			case ePlayerStates.PS_Ragdoll:
			case ePlayerStates.PS_GetUp:
			break;
		default:
			// Costs stats[0, 24] power. doUtility is virtual; the base version only returns to
			// Ready after one frame and restores canUtility.
			if (!inCombo && canUtility && power >= stats[0, 24]) {
				power -= stats[0, 24];
				gameLogic.gui.DrainStamina(playerNum);
				canUtility = false;
				inCombo = true;
				StateTransition(ePlayerStates.PS_InCombo);
				StartCoroutine(doUtility());
				AudioController.Play(unitName + "Utility", GlobalSettings.sfxVolume, 0, 0);
			}
			break;
		}
	}

	protected virtual IEnumerator doUtility()
	{
		yield return null;
		inCombo = false;
		canUtility = true;
		StateTransition(ePlayerStates.PS_Ready);
		yield return true;
	}

	public void stopBlock()
	{
		// This always ends in Ready, even when the player was not blocking.
		blocking = false;
		anim.SetBool("block", false);
		StateTransition(ePlayerStates.PS_Ready);
	}

	public void Block()
	{
		switch (eCurrentState) {
			case ePlayerStates.PS_InCombo:
			case ePlayerStates.PS_Dazed:
			case ePlayerStates.PS_Ragdoll:
			case ePlayerStates.PS_GetUp:
			break;
		default:
			// Blocking is refused mid-jump. The player can turn while blocking but cannot move or
			// jump.
			if (!inCombo && !hasJumped) {
				blocking = true;
				inCombo = true;
				canRot = true;
				canMove = false;
				canJump = false;
				anim.SetBool("block", true);
				StateTransition(ePlayerStates.PS_InCombo);
			}
			break;
		}
	}
	
	public void ReleaseGrabThrow()
	{
		gameLogic.gui.TriggerReleased(playerNum);
	}

	public void GrabThrow()
	{
		// The GUI sees the trigger before the state gate, so it reacts even when the grab is
		// refused.
		gameLogic.gui.TriggerPressed(playerNum);
		switch (eCurrentState) {
			case ePlayerStates.PS_InCombo:
			case ePlayerStates.PS_Dazed:
			case ePlayerStates.PS_Ragdoll:
			case ePlayerStates.PS_GetUp:
			break;
		default:
			if (!inCombo) {
				StateTransition(ePlayerStates.PS_InCombo);
				inCombo = true;
				// throw
				if (carrying1) {
					// A trail effect is parented to the object before it is thrown.
					GameObject trail = Instantiate(throwableTrail, carrying1.transform.position, carrying1.transform.rotation)as GameObject;
					trail.transform.parent = carrying1.transform;
					StartCoroutine(ThrowObject(carrying1));
				} else {
					StartCoroutine(PickupObj());
				}
			}
			break;
		}
	}
	
	protected virtual void CheckHit1()
	{
		// Combo hits read damage from stats columns 10 to 12 and stun from 16 to 18. Only the
		// third hit, which sweeps both feet, ragdolls.
		StartCoroutine(CheckHit(ragdollLimbs.rHand.transform, stats[0, 10], false, stats[0, 16]));
	}

	protected virtual void CheckHit2()
	{
		StartCoroutine(CheckHit(ragdollLimbs.lHand.transform, stats[0, 11], false, stats[0, 17]));
	}
		
	protected virtual void CheckHit3()
	{
		StartCoroutine(CheckHit(ragdollLimbs.lFoot.transform, stats[0, 12], true, stats[0, 18]));
		StartCoroutine(CheckHit(ragdollLimbs.rFoot.transform, stats[0, 12], true, stats[0, 18]));
	}

	protected void doAttackCombo()
	{
		AudioController.Play(unitName + "Swing", GlobalSettings.sfxVolume, 0, 0);
		// combNum 0 is the right hand, 1 and 3 the left hand, and 2 both feet. Each sets its own
		// animator speed from stats columns 7 to 9.
		switch (combNum) {
		case 0:
			CheckHit1();
			anim.speed = stats[0, 7];
			break;
		case 1:
		case 3:
			CheckHit2();
			anim.speed = stats[0, 8];
			break;
		case 2:
			CheckHit3();
			anim.speed = stats[0, 9];
			break;
		}
	}
	
	/// <summary>
	/// Runs one combo swing: it opens the hit window, listens for the next press, picks the
	/// following combo step from stick and distance, and waits for the swing animation to end. It
	/// then either chains into itself or returns to Ready.
	/// </summary>
	IEnumerator ComboTimer()
	{
		anim.SetBool("Attack", true);
		getHits = true;

		doAttackCombo();
		yield return null;
		anim.SetBool("Attack", false);
		contAttack = false;
		StartCoroutine(CheckContAttack());
		int s = 0;
		// The state awaited matches the swing just started; for example, combNum 3 waits on
		// punch2b.
		switch (combNum) {
		case 0: s = punch1State; break;
		case 1: s = punch2State; break;
		case 2: s = punch3State; break;
		case 3: s = punch2Stateb; break;
		}
		
		float dist = Vector3.Distance(opponent.transform.position, transform.position);

		// A stick pushed past .9 snap-turns the player. A turn of 15 degrees or more switches to
		// the 1/3 alternating step.
		if (Mathf.Abs(yAxis1) > .9f || Mathf.Abs(xAxis1) > .9f) {
			bool hasChanged = RoamingOrient(yAxis1, xAxis1, 0, 15);
			if (hasChanged) {
				NextCombo(1);
			} else {
				NextCombo();
			}
		} else if (dist < GlobalSettings.settings[0, 2]) {
			CombatOrient(20);
			NextCombo();
		} else if (Mathf.Abs(yAxis1) > GlobalSettings.settings[0, 4] || Mathf.Abs(xAxis1) > GlobalSettings.settings[0, 4]) {
			RoamingOrient(yAxis1, xAxis1, 5, -5);
			NextCombo();
		} else {
			NextCombo();
		}
		// getHits is cleared only after the swing state ends, which closes the sweeps started by
		// doAttackCombo.
		yield return StartCoroutine(WaitForStateChange(s));
		getHits = false;
		
		if (contAttack) {
			StartCoroutine(ComboTimer());
		} else {
			anim.SetBool("Attack", false);
			StateTransition(ePlayerStates.PS_Ready);
			anim.SetBool("Attack", false);
		}
	}
	
	/// <summary>
	/// Grounded steps run 0, 1, 2, 0; airborne they run 0, 1, 0. An explicit num flips 1 to 3, and
	/// any other value to 1. Grounded swings also root the player by clearing canMove.
	/// </summary>
	void NextCombo(int num = -1)
	{
		CheckGround();
		if(grounded)
			canMove = false;
		else
			canMove = true;
		if (num == -1) {
			switch (combNum) {
			case 0:
				combNum = 1;
				break;
			case 1:
				if (grounded)
					combNum = 2;
				else
					combNum = 0;
				break;
			case 2:
				combNum = 0;
				break;
			case 3:
				if (grounded)
					combNum = 2;
				else
					combNum = 0;
				break;
			}
		} else {
			if (combNum == 1)
				combNum = 3;
			else
				combNum = 1;
		}
		if (debug) {
			Debug.Log("PLAYER " + playerNum + " is USING Combo Num = " + combNum);
		}
		anim.SetInteger("comboNum", combNum);
	}
 	
	IEnumerator CheckContAttack()
	{
		// Clearing the press first means only presses after the swing starts can chain. The loop
		// also ends when the player leaves PS_InCombo.
		attackPress = false;
		while (true) {
			yield return null;
			if (attackPress) {
				anim.SetBool("Attack", true);
				contAttack = true;
				break;
			}
			if (eCurrentState != ePlayerStates.PS_InCombo)
				break;
		}
		yield return true;
	}
	
	/// <summary>
	/// Plays the small grab, then handles the pickup by tag. Cars lose their navigation. Loose
	/// rubble is swapped for the sRubble prefab, with fire or radiation particles when tagged. A
	/// Building is dissolved and fresh rubble appears in the hand. A null pickup only plays the
	/// animation.
	/// </summary>
	IEnumerator smallPickup(GameObject pickup)
	{
		// start pickup anim
		anim.SetBool("grab1", true);

		yield return null;
		
		// turn off pickup anim
		anim.SetBool("grab1", false);
		grabRight = true;
		
		// orient pickup
		Debug.Log(pickup);
		if (pickup) {
			if (pickup.tag == "car") {

				Car car = pickup.GetComponent<Car>();
				if (car) {
					car.stopNav();
					Destroy(car);
				}
				AudioController.Play("SFX_CarHorn", GlobalSettings.sfxVolume, 0, 0);
				carrying1 = pickup;
				yield return StartCoroutine(GrabObject());

			} else if (pickup.tag == "sRubble") {
				carrying1 = pickup;
				ReplacePickup(sRubble);
				yield return StartCoroutine(GrabObject());
				// The Throwable is added after the object reaches the hand and stays disabled
				// until thrown.
				carrying1.AddComponent<ThrowableRubble>().enabled = false;
				carrying1.GetComponent<ThrowableRubble>().size = 1;
			} else if (pickup.tag == "fRubble") {
				carrying1 = pickup;
				ReplacePickup(sRubble);
				GameObject trail = Instantiate(fParticles, carrying1.transform.position, carrying1.transform.rotation)as GameObject;
				trail.transform.parent = carrying1.transform;
				yield return StartCoroutine(GrabObject());
				carrying1.AddComponent<ThrowableRubbleFire>().enabled = false;
				carrying1.GetComponent<ThrowableRubble>().size = 1;
			} else if (pickup.tag == "rRubble") {
				carrying1 = pickup;
				ReplacePickup(sRubble);
				
				GameObject trail = Instantiate(rParticles, carrying1.transform.position, carrying1.transform.rotation)as GameObject;
				trail.transform.parent = carrying1.transform;
				yield return StartCoroutine(GrabObject());
				carrying1.AddComponent<ThrowableRubbleRad>().enabled = false;
				carrying1.GetComponent<ThrowableRubble>().size = 2;
			} else if (pickup.tag == "Building") {
				pickup.AddComponent<dissolve>();
				
				carrying1 = Instantiate(sRubble, ragdollLimbs.rHand.transform.position, ragdollLimbs.rHand.transform.rotation) as GameObject;
				carrying1.transform.parent = ragdollLimbs.rHand.transform;
				carrying1.transform.localPosition = Vector3.zero;
				carrying1.AddComponent<ThrowableRubble>().enabled = false;
				carrying1.GetComponent<ThrowableRubble>().size = 1;
			}
		}
		
		// wait until grab anim is done before letting you move again
		while (true) {
			yield return null;
			currentBodState = anim.GetCurrentAnimatorStateInfo(1);
			if (currentBodState.nameHash != grabStateRight && !anim.IsInTransition(1))
				break;
		}

		yield break;
	}
	
	IEnumerator largePickup(GameObject pickup)
	{
		// inputed here to allow for looping block
		anim.SetBool("grab2", true);
		yield return null;
		currentBaseMove = stats[0, 4];

		canMove = false;
		canRot = false;
		inCombo = true;
		grabRight = true;
		
		switch (pickup.tag) {
		case "House":
			carrying1 = pickup;
			// A corpse is left where the house stood, and the carried copy is chosen from the
			// material name as described for the house array.
			Instantiate(houseCorpse, pickup.transform.position, pickup.transform.rotation);
			string sName = pickup.GetComponentInChildren<MeshRenderer>().materials[0].name;
			
			if (sName.Contains("1"))
				ReplacePickup(house[0]);
			else if (sName.Contains("2"))
				ReplacePickup(house[1]);
			else if (sName.Contains("3"))
				ReplacePickup(house[2]);
			else if (sName.Contains("4"))
				ReplacePickup(house[3]);
			else if (sName.Contains("ware"))
				ReplacePickup(house[4]);
			else
				ReplacePickup(house[0]);
			yield return StartCoroutine(GrabLargeObject());
			break;
		case "lRubble":
			carrying1 = pickup;
			sName = pickup.GetComponentInChildren<MeshRenderer>().materials[0].name;
			
			if (sName.Contains("1"))
				ReplacePickup(lRubble[0]);
			else if (sName.Contains("2"))
				ReplacePickup(lRubble[1]);
			else if (sName.Contains("3"))
				ReplacePickup(lRubble[2]);
			else
				ReplacePickup(lRubble[0]);
			
			yield return StartCoroutine(GrabLargeObject());
			carrying1.AddComponent<ThrowableRubble>().enabled = false;
			carrying1.GetComponent<ThrowableRubble>().size = 3;
			break;
		}
		// Waits until the base layer leaves the heavy-grab state.
		yield return StartCoroutine(WaitForStateChange(hGrabState));
	}
	
	void ReplacePickup(GameObject newObj)
	{
		// The new object takes the old object's pose and parent. With nothing carried, it appears
		// at the player and is parented to the player.
		Vector3 posi = transform.position;
		Quaternion rot = transform.rotation;
		Transform parent = transform;
		if (carrying1) {
			posi = carrying1.transform.position;
			rot = carrying1.transform.rotation;
			parent = carrying1.transform.parent;
			
			// Houses and roof rubble are destroyed right away, and other objects dissolve.
			if (carrying1.tag == "House" || carrying1.tag == "lRubble") {
				Destroy(carrying1);
			} else {
				carrying1.AddComponent<dissolve>();
			}
		}
		carrying1 = Instantiate(newObj, posi, rot) as GameObject;
		carrying1.transform.parent = parent;
	}
	
	public void GrabThis(GameObject grabObj)
	{
		StartCoroutine(doGrab(grabObj));
	}

	/// <summary>
	/// Same flow as PickupObj but for a given object, with no state gate, no overlap search and no
	/// swing sound. When something is already carried, the given object only has its rigidbody made
	/// dynamic.
	/// </summary>
	IEnumerator doGrab(GameObject grabObj)
	{
		bool smallObj = true;
		GameObject pickup;
		if (carrying1 == null) {
			canMove = true;
			canRot = true;
			
			pickup = null;
			
			if (grabObj.tag == "House") {
				pickup = grabObj;
				smallObj = false;
			}  else if (grabObj.tag == "car") {
				pickup = grabObj;
				smallObj = true;
			} else if (grabObj.tag == "lRubble") {
				pickup = grabObj;
				smallObj = false;
			} else if (grabObj.tag == "people") {
				StartCoroutine(EatPeople(grabObj));
			} else if (grabObj.tag == "fRubble") {
				pickup = grabObj;
				smallObj = true;
			} else if (grabObj.tag == "rRubble") {
				pickup = grabObj;
				smallObj = true;
			} else if (grabObj.tag == "Building" && grabObj.gameObject.layer == LayerMask.NameToLayer("rubble") || grabObj.tag == "sRubble") {
				if (pickup == null) {
					pickup = grabObj;
					smallObj = true;
				}
			}
			
			// The collider is turned off and the body made kinematic before the animation, so the
			// object does not push the player while it moves to the hands.
			if (pickup && carrying1 == null) {
				pickup.collider.enabled = false;
				if (pickup.rigidbody)
					pickup.rigidbody.isKinematic = true;
			}
			if (!smallObj) {
				yield return StartCoroutine(largePickup(pickup));
			} else {
				yield return StartCoroutine(smallPickup(pickup));
			}
			
			if (carrying1) {
				if (carrying1.tag == "car") {
					carrying1.AddComponent<ThrowableCar>().enabled = false;
				}
				
				currentThrowable = carrying1.GetComponent<Throwable>();
	
				// GUI bar index by type, checked in this order with the first match winning: fire
				// 1, radiation 2, car 4, house 5, rubble of size 3 gives 3, other rubble 0.
				if(currentThrowable is ThrowableRubbleFire) 
					gameLogic.gui.ActivateThrowableBar(playerNum, 1);
				else if(currentThrowable is ThrowableRubbleRad) 
					gameLogic.gui.ActivateThrowableBar(playerNum, 2);
				else if(currentThrowable is ThrowableCar) 
					gameLogic.gui.ActivateThrowableBar(playerNum, 4);
				else if(currentThrowable is ThrowableHouse) 
					gameLogic.gui.ActivateThrowableBar(playerNum, 5);
				else if(currentThrowable is ThrowableRubble)
					if(currentThrowable.size == 3)
						gameLogic.gui.ActivateThrowableBar(playerNum, 3);
					else
						gameLogic.gui.ActivateThrowableBar(playerNum, 0);

				currentThrowable.enabled = false;
				if (carrying1.collider)
					carrying1.collider.enabled = false;
				if (carrying1.rigidbody)
					carrying1.rigidbody.isKinematic = true;
				// Large objects sit midway between the hands, with roof rubble 8 units higher.
				// World rotation is zeroed and the object is parented to the right hand.
				if (!smallObj) {
					Vector3 posi;
					if (carrying1.tag == "lRubble") {
						posi = (ragdollLimbs.rHand.transform.position + ragdollLimbs.lHand.transform.position) * .5f;
						posi.y += 8;
					} else {
						posi = (ragdollLimbs.rHand.transform.position + ragdollLimbs.lHand.transform.position) * .5f;
					}
					carrying1.transform.position = posi;
					carrying1.transform.rotation = Quaternion.Euler(Vector3.zero);
					carrying1.transform.parent = ragdollLimbs.rHand.transform;
				} else {
					carrying1.transform.parent = ragdollLimbs.rHand.transform;
					carrying1.transform.localPosition = Vector3.zero;
					carrying1.transform.rotation = ragdollLimbs.rHand.transform.rotation;
				}
			}
		} else {
			if (grabObj.rigidbody)
				grabObj.rigidbody.isKinematic = false;
		}

		pickup = null;
		StateTransition(ePlayerStates.PS_Ready);

		yield break;
	}
	
	private IEnumerator PickupObj()
	{
		bool smallObj = true;
		canMove = true;
		canRot = true;
		
		GameObject pickup = null;
		// Searches a sphere of radius stats[0, 5]. House, car, lRubble and people end the scan at
		// the first one found. Fire and radiation rubble replace any earlier choice and keep
		// scanning. Plain rubble or sRubble counts only if nothing is chosen yet.
		Collider[] cols = Physics.OverlapSphere(transform.position, stats[0, 5]);
		
		
		foreach (Collider c in cols) {
			if (c && c.tag == "House") {
				pickup = c.gameObject;
				smallObj = false;
				break;
			} else if (c && c.tag == "car") {
				pickup = c.gameObject;
				smallObj = true;
				break;
			} else if (c && c.tag == "lRubble") {
				pickup = c.gameObject;
				smallObj = false;
				break;
			} else if (c && c.tag == "people") {
				// People are eaten instead. pickup stays null, so the small grab animation still
				// plays.
				StartCoroutine(EatPeople(c.gameObject));
				break;
			} else if (c && c.tag == "fRubble") {
				pickup = c.gameObject;
				smallObj = true;
				
			} else if (c && c.tag == "rRubble") {
				pickup = c.gameObject;
				smallObj = true;
				
			} else if (c) {
				if (c.tag == "Building" && c.gameObject.layer == LayerMask.NameToLayer("rubble") || c.tag == "sRubble") {
					if (pickup == null) {
						pickup = c.gameObject;
						smallObj = true;
					}
				}
			}
		}
		
		if (pickup && carrying1 == null) {
			pickup.collider.enabled = false;
			if (pickup.rigidbody)
				pickup.rigidbody.isKinematic = true;
		}
		
		AudioController.Play(unitName + "Swing", GlobalSettings.sfxVolume, 0, 0);
		if (!smallObj) {
			yield return StartCoroutine(largePickup(pickup));
		} else {
			yield return StartCoroutine(smallPickup(pickup));
		}

		if (carrying1) {
			if (carrying1.tag == "car") {
				carrying1.AddComponent<ThrowableCar>().enabled = false;
			}
			
			currentThrowable = carrying1.GetComponent<Throwable>();
			currentThrowable.enabled = false;
			
			if(currentThrowable is ThrowableRubbleFire) 
				gameLogic.gui.ActivateThrowableBar(playerNum, 1);
			else if(currentThrowable is ThrowableRubbleRad) 
				gameLogic.gui.ActivateThrowableBar(playerNum, 2);
			else if(currentThrowable is ThrowableCar) 
				gameLogic.gui.ActivateThrowableBar(playerNum, 4);
			else if(currentThrowable is ThrowableHouse) 
				gameLogic.gui.ActivateThrowableBar(playerNum, 5);
			else if(currentThrowable is ThrowableRubble)
				if(currentThrowable.size == 3)
					gameLogic.gui.ActivateThrowableBar(playerNum, 3);
				else
					gameLogic.gui.ActivateThrowableBar(playerNum, 0);

			if (carrying1.collider)
				carrying1.collider.enabled = false;
			if (carrying1.rigidbody)
				carrying1.rigidbody.isKinematic = true;
			if (!smallObj) {
				
				Vector3 posi;
				if (carrying1.tag == "lRubble") {
					posi = (ragdollLimbs.rHand.transform.position + ragdollLimbs.lHand.transform.position) * .5f;
					posi.y += 8;
				} else {
					posi = (ragdollLimbs.rHand.transform.position + ragdollLimbs.lHand.transform.position) * .5f;
				}
				carrying1.transform.position = posi;
				carrying1.transform.rotation = Quaternion.Euler(Vector3.zero);
				carrying1.transform.parent = ragdollLimbs.rHand.transform;
			} else {
				carrying1.transform.parent = ragdollLimbs.rHand.transform;
				carrying1.transform.localPosition = Vector3.zero;
				carrying1.transform.rotation = ragdollLimbs.rHand.transform.rotation;
			}
		}
		
		pickup = null;
		
		StateTransition(ePlayerStates.PS_Ready);
		
		yield break;
	}
	
	/// <summary>
	/// Rotation and movement run together. After the move ends, the object is pinned to the
	/// midpoint of the hands every frame until the heavy-grab state ends.
	/// </summary>
	protected IEnumerator GrabLargeObject()
	{
		StartCoroutine(RotLargeObject());
		yield return StartCoroutine(MoveLargeObject());
		
		while (true) {
			yield return null;
			Vector3 posi;
			if (carrying1.tag == "lRubble") {
				posi = (ragdollLimbs.rHand.transform.position + ragdollLimbs.lHand.transform.position) * .5f;
				posi.y += 8;
			} else {
				posi = (ragdollLimbs.rHand.transform.position + ragdollLimbs.lHand.transform.position) * .5f;
			}
			
			carrying1.transform.position = posi;
			carrying1.transform.rotation = Quaternion.Euler(Vector3.zero);
			carrying1.transform.parent = ragdollLimbs.rHand.transform;
			currentBaseState = anim.GetCurrentAnimatorStateInfo(0);
			if (currentBaseState.nameHash != hGrabState && !anim.IsInTransition(0))
				break;
		}
		yield break;
	}
	
	protected IEnumerator GrabObject()
	{
		// Rotation runs alongside the move, and the final snap to the hand happens only if the
		// object still exists.
		StartCoroutine(RotGrabObject());
		yield return StartCoroutine(MoveGrabObject());
		if (carrying1) {
			carrying1.transform.parent = ragdollLimbs.rHand.transform;
			carrying1.transform.localPosition = Vector3.zero;
			carrying1.transform.rotation = ragdollLimbs.rHand.transform.rotation;
		}
		yield break;
	}
	
	protected IEnumerator RotLargeObject()
	{
		// Turns toward identity over about .2 seconds (5 per second), stopping within 1 degree or
		// when the carried object is gone.
		Quaternion startPos = carrying1.transform.rotation;
		float grabTime = 0;
		
		while (true) {
			grabTime = Mathf.Clamp01(grabTime + (Time.deltaTime * 5));
			
			carrying1.transform.rotation = Quaternion.Lerp(startPos, Quaternion.Euler(Vector3.zero), grabTime);
			
			yield return null;
			if (!carrying1 || Quaternion.Angle(carrying1.transform.rotation, Quaternion.Euler(Vector3.zero)) < 1)
				break;
		}
		yield break;
	}
	
	protected IEnumerator MoveLargeObject()
	{
		// The destination is recomputed every frame as the hands move, while the start point stays
		// fixed. The move stops within 1 unit.
		Vector3 dest = (ragdollLimbs.rHand.transform.position + ragdollLimbs.lHand.transform.position) * .5f;
		Vector3 startPos = carrying1.transform.position;
		float grabTime = 0;
		
		while (true) {
			if (carrying1.tag == "lRubble") {
				dest = (ragdollLimbs.rHand.transform.position + ragdollLimbs.lHand.transform.position) * .5f;
				dest.y += 8;
			} else {
				dest = (ragdollLimbs.rHand.transform.position + ragdollLimbs.lHand.transform.position) * .5f;
			}
			
			grabTime = Mathf.Clamp01(grabTime + (Time.deltaTime * 5));
			carrying1.transform.position = Vector3.Lerp(startPos, dest, grabTime);
			yield return null;
			if (!carrying1 || Vector3.Distance(carrying1.transform.position, dest) < 1)
				break;
		}
		yield break;
	}
	
	protected IEnumerator MoveGrabObject()
	{
		// Stops when grabTime reaches 1, after about .2 seconds, rather than on distance.
		Vector3 startPos = carrying1.transform.position;
		float grabTime = 0;
		while (true) {
			grabTime = Mathf.Clamp01(grabTime + (Time.deltaTime * 5));
			
			carrying1.transform.position = Vector3.Lerp(startPos, ragdollLimbs.rHand.transform.position, grabTime);
			yield return null;
			if (!carrying1 || grabTime >= 1) {
				break;
			}
		}
		yield return true;
	}
	
	protected IEnumerator RotGrabObject()
	{
		Quaternion startPos = carrying1.transform.rotation;
		float grabTime = 0;
		while (true) {
			grabTime = Mathf.Clamp01(grabTime + (Time.deltaTime * 5));
			carrying1.transform.rotation = Quaternion.Lerp(startPos, ragdollLimbs.rHand.transform.rotation, grabTime);
			yield return null;
			if (!carrying1 || Quaternion.Angle(carrying1.transform.rotation, ragdollLimbs.rHand.transform.rotation) < 1)
				break;
		}
		yield break;
	}
	
	// pauses thread until new state
	protected IEnumerator WaitForStateChange(int state)
	{
		// loop until the state is changed
		while (true) {
			// Always waits at least one frame. It then returns on the first frame where layer 0 is
			// neither in this state nor transitioning, so a state that was never entered returns
			// at once, and an upper-body hash never matches here.
			yield return null;
			currentBaseState = anim.GetCurrentAnimatorStateInfo(0);
			if (currentBaseState.nameHash != state && !anim.IsInTransition(0)) {
				yield return true;
				break;
			}
		}
	}

	void CombatMove()
	{
		// Speed is signed by screen side, so pushing toward the opponent is positive. For example,
		// being left of the opponent with x = 1 gives avgSpeed 1.
		if(Camera.main.WorldToViewportPoint(transform.position).x < Camera.main.WorldToViewportPoint(opponent.transform.position).x) {
			anim.SetFloat("avgSpeed", xAxis1);
		} else {
			anim.SetFloat("avgSpeed", -xAxis1);
		}
		anim.SetFloat("yAxis", yAxis1);
	}

	protected virtual void Update()
	{
		// Extra gravity is applied in every frame's Update.
		rigidbody.AddForce(Vector3.up * -gravModify);
		if(anim.GetFloat("lfootCurve") >= .9f && !lFootHit) {
			lFootHit = true;
			AudioController.Play(unitName + "FootStep", GlobalSettings.sfxVolume, 0, 0);
		} else if(anim.GetFloat("lfootCurve") <= .8f) {
			lFootHit = false;
		}
		if(anim.GetFloat("rfootCurve") >= .9f && !rFootHit){
			rFootHit = true;
			AudioController.Play(unitName + "FootStep", GlobalSettings.sfxVolume, 0, 0);
		}else if(anim.GetFloat("rfootCurve") <= .8f) {
			rFootHit = false;
		}
	}
	
	public void Jump()
	{
		switch (eCurrentState) {
			case ePlayerStates.PS_Dazed:
			case ePlayerStates.PS_Ragdoll:
			case ePlayerStates.PS_GetUp:
			break;
		default:
			if (canJump) {
				CheckJump();
			}
			break;
		}
	}
	
	void CheckGround(float offSet = 2, float radius = 3.5f)
	{
		// Ground is a sphere of the given radius centred offSet above the root, tested against the
		// rubble, ground, building and car layers. Both the grounded field and the animator flag
		// are updated.
		if (Physics.CheckSphere(new Vector3(transform.position.x, transform.position.y + offSet, transform.position.z), radius, rubbleMask | groundMask | buildMask | carMask)) {
			anim.SetBool("grounded", true);
			grounded = true;
		} else {
			anim.SetBool("grounded", false);
			grounded = false;
		}
	}
	
	/// <summary>
	/// Set at jump start and cleared after landing animations finish. While set, CheckJump and
	/// Block do nothing.
	/// </summary>
	private bool hasJumped = false;
	void CheckJump()
	{
		if (!hasJumped) {
			
			CheckGround();
			
			if (canJump) {
				if (grounded) {
					hasJumped = true;
					canJump = false;
					
					// For example, stats[0, 6] = 1000 and full stick give fwd 300 and up 1000 - 30
					// = 970.
					float fwd = stats[0, 6] * speed * .3f;
					float up = stats[0, 6] - (fwd * .1f);
					
					float dist = Vector3.Distance(opponent.transform.position, transform.position);
					
					// In combat range the forward sign follows the stick relative to the
					// opponent's screen side, so pulling away jumps backwards.
					if (dist < GlobalSettings.settings[0, 2]) {
						if(Camera.main.WorldToViewportPoint(transform.position).x < Camera.main.WorldToViewportPoint(opponent.transform.position).x) {
							fwd = xAxis1 < 0 ? -fwd : fwd;
						} else {
							fwd = xAxis1 > 0 ? -fwd : fwd;
						}
					}

					StartCoroutine(doJump(fwd, up));
				}
			}
		}
	}

	IEnumerator doJump(float fwdPwr, float upPwr)
	{
		anim.SetBool("Jump", true);
		hasJumped = true;
		AudioController.Play(unitName + "Jump", GlobalSettings.sfxVolume, 0, 0);
		// Velocity is zeroed and the impulse applied after a physics step. The .01 scale turns the
		// example above into 9.7 up and 3 forward.
		yield return new WaitForFixedUpdate();
		rigidbody.velocity = Vector3.zero;
		rigidbody.AddForce((Vector3.up * (upPwr) + transform.TransformDirection(Vector3.forward.normalized) * fwdPwr) * .01f, ForceMode.Impulse);
		yield return null;
		anim.SetBool("Jump", false);

		// Landing is checked only after half a second, and a jump that lands during a combo keeps
		// waiting until the combo ends.
		yield return new WaitForSeconds(.5f);
		while (true) {
			CheckGround();
			hasJumped = true;
			if (grounded && !inCombo) {
				
				yield return WaitForStateChange(jumpState);
				yield return WaitForStateChange(hJumpState);
				yield return WaitForStateChange(landState);
				
				canJump = true;
				hasJumped = false;
				break;
			}
			yield return null;
		}
	}
	
	IEnumerator ThrowObject(GameObject obj)
	{
		gameLogic.gui.DeactivateThrowableBar(playerNum);
		canMove = true;
		canRot = true;
		canJump = true;
		Vector3 throwDir = transform.forward;
		
		// With the aim stick deflected, the direction follows it in camera-anchor space. Otherwise
		// the throw aims at the opponent, scaled by playerDist * .015 and capped at the
		// throwable's distance; for example, playerDist 400 gives 6.
		if (Mathf.Abs(xAxis2) > GlobalSettings.settings[0, 4] || Mathf.Abs(yAxis2) > GlobalSettings.settings[0, 4]) {
			throwDir = GameObject.Find("camAncor").transform.TransformDirection(new Vector3(xAxis2, 0, -yAxis2));
		} else {
			float dist = GameLogic.playerDist * .015f;
			if(currentThrowable != null)
				dist = dist > currentThrowable.distance ? currentThrowable.distance : dist;
			throwDir = (opponent.transform.position - transform.position).normalized * (dist);
			throwPower = 1;
		}
		
		// Launch velocity is direction times throwPower times stats[0, 30]. The auto-aim direction
		// is not normalised, so distance to the opponent scales the speed.
		Vector3 vol = throwDir *  throwPower * stats[0, 30];
		
		float tAngle = Vector3.Angle(vol.normalized, transform.forward);
		// Chooses the sign of the animator's throw angle from the facing and velocity directions.
		if (transform.forward.x < 0 && vol.x < 0 || transform.forward.x < 0 && vol.x > 0 || transform.forward.z < 0 && transform.forward.x < 0 && vol.z < 0) {
			anim.SetFloat("throwAngle", -tAngle);
		} else {
			anim.SetFloat("throwAngle", tAngle);
		}
		
		// animations
		float throwDelay = .4f;
		switch (obj.tag) {
		case "hThrow":
		case "lRubble":
			// turn off grabbing anims
			anim.SetBool("grab2", false);
			anim.SetBool("throw2", true);
			currentBaseMove = stats[0, 3];
			
			yield return null;
			anim.SetBool("throw2", false);
			// Heavy throws release after .2 seconds and other throws after .4.
			throwDelay = .2f;
			break;
		default:
			anim.SetBool("Throw", true);
			yield return null;
			anim.SetBool("Throw", false);
			throwDelay = .4f;
			break;
		}
		AudioController.Play(unitName + "Swing", GlobalSettings.sfxVolume, 0, 0);
		yield return new WaitForSeconds(throwDelay);
		AudioController.Play(unitName + "Throw", GlobalSettings.sfxVolume, 0, 0);
		// From here the object is no longer carried. It is unparented and gets a collider and
		// rigidbody if it lacks them.
		carrying1 = null;
		
		// put collider back on
		// let thrown object bounce off others
		// set Velocity based on curent velocity
		obj.transform.parent = null;
		if (!obj.collider)
			obj.AddComponent<BoxCollider>();
		if (!obj.rigidbody)
			obj.AddComponent<Rigidbody>();
		
		obj.collider.isTrigger = false;
		obj.collider.enabled = true;
		obj.rigidbody.isKinematic = false;
		
		// dont allow collision with the player
		Physics.IgnoreCollision(collider, obj.collider, true);
		
		currentThrowable = null;
		obj.rigidbody.velocity = vol;
		StartCoroutine(ColSleep(obj));
		
		// Houses enable their ThrowableHouse and wait for the heavy-throw state. Other objects
		// enable their Throwable and wait for the upper-body throw.
		switch (obj.tag) {
		case "hThrow":
			obj.GetComponent<ThrowableHouse>().enabled = true;
			yield return WaitForStateChange(throwState2);
			break;
		default:
			obj.GetComponent<Throwable>().enabled = true;
			yield return StartCoroutine(doThrow());
			break;
		}
		StateTransition(ePlayerStates.PS_Ready);
		inCombo = false;
	}

	public virtual void ActivateOutline()
	{
		Material[] mater = plyrRenderer.GetComponent<SkinnedMeshRenderer>().materials;
		// For example, "Yeti" with matNum 1 loads "Player/Materials/Yeti1Sil". DeactivateOutline
		// loads the same path without the suffix.
		mater[0] = Resources.Load("Player/Materials/" + charName + matNum.ToString()  + "Sil") as Material;
		plyrRenderer.GetComponent<SkinnedMeshRenderer>().materials = mater;
	}

	public virtual void DeactivateOutline()
	{
		Material[] mater = plyrRenderer.GetComponent<SkinnedMeshRenderer>().materials;
		mater[0] = Resources.Load("Player/Materials/" + charName + matNum.ToString()) as Material;
		plyrRenderer.GetComponent<SkinnedMeshRenderer>().materials = mater;
	}

	IEnumerator doThrow()
	{
		while (true) {
			yield return null;
			// Polls layer 1, where the upper-body throw state plays.
			currentBodState = anim.GetCurrentAnimatorStateInfo(1);
			if (currentBodState.nameHash != throwState && !anim.IsInTransition(1))
				break;
		}
		yield return true;
	}
	
	IEnumerator ColSleep(GameObject obj)
	{
		// For one second, collisions between the thrown object and every enabled collider on the
		// player are ignored, then restored. Each step is skipped if the object is gone or its
		// collider is off.
		if (obj && obj.collider.enabled) {
			Collider[] cols = GetComponentsInChildren<Collider>();
			foreach (Collider c in cols) {
				if (c.enabled) {
					Physics.IgnoreCollision(c, obj.collider, true);
				}
			}
			// turns off player
			Physics.IgnoreCollision(collider, obj.collider, true);
		}
		yield return new WaitForSeconds(1);
		if (obj && obj.collider.enabled) {
			Collider[] cols = GetComponentsInChildren<Collider>();
			foreach (Collider c in cols) {
				if (c.enabled) {
					Physics.IgnoreCollision(c, obj.collider, false);
				}
			}
			Physics.IgnoreCollision(collider, obj.collider, false);
		}
		yield break;
	}
	
	void FootIK(Transform foot, AvatarIKGoal footGoal)
	{
		RaycastHit hit;
		Vector3 pos = foot.position;
		// The ray starts 1 unit above the foot and is cast down ikCastDist units.
		pos.y++;
		if (debug)
			Debug.DrawRay(pos, Vector3.down * ikCastDist);
		if (Physics.Raycast(pos, Vector3.down, out hit, ikCastDist)) {
			Vector3 normal = transform.TransformDirection(hit.normal);
			
			float nZ = Quaternion.FromToRotation(transform.rotation.eulerAngles, normal.normalized).eulerAngles.z;
			float nX = Quaternion.FromToRotation(transform.rotation.eulerAngles, normal.normalized).eulerAngles.x;
			float nY = transform.rotation.eulerAngles.y;
			if (debug) {
				Debug.DrawRay(hit.point, Vector3.right * ikCastDist, Color.red);
			}
			if (hit.distance <= ftDet) {

				if (footGoal == AvatarIKGoal.LeftFoot)
				{
					// IK weight follows each foot's animation curve, so feet are planted only
					// while the curve is high.
					anim.SetIKPositionWeight(footGoal, anim.GetFloat("lfootCurve"));
					anim.SetIKRotationWeight(footGoal, anim.GetFloat("lfootCurve"));
				} else {
					anim.SetIKPositionWeight(footGoal, anim.GetFloat("rfootCurve"));
					anim.SetIKRotationWeight(footGoal, anim.GetFloat("rfootCurve"));
				}
				// The foot goal is raised ftOffSet above the ground hit.
				anim.SetIKPosition(footGoal, new Vector3(hit.point.x, hit.point.y + ftOffSet, hit.point.z));
				anim.SetIKRotation(footGoal, Quaternion.Euler(new Vector3(nZ, nY, nX)));
			}
		}
	}
	
	protected virtual void TurnOffTrails()
	{
		// Removes the first trail renderer's game object under the carried object, if there is
		// one.
		if (carrying1) {
			TrailRenderer trail = carrying1.GetComponentInChildren<TrailRenderer>();
			if (trail) {
				Destroy(trail.gameObject);
			}
		}
	}

	// for all situations need to ragdoll for
	public IEnumerator RagdollBlast(float expPower, float duration, Vector3 blastDir, Vector3 blastMod)
	{
		// Heavy houses are dropped as live throwables. Everything else, lRubble included, stays in
		// the hand with its Throwable disabled.
		TurnOffTrails();
		AudioController.Play(unitName + "Ragdoll", GlobalSettings.sfxVolume, 0, 0);
		if (carrying1) {
			GameObject obj = carrying1;
			switch (obj.tag) {
			case "hThrow":
				anim.SetBool("grab2", false);
				currentBaseMove = stats[0, 3];
				
				carrying1 = null;
				obj.transform.parent = null;
				if (!obj.collider)
					obj.AddComponent<BoxCollider>();
				if (!obj.rigidbody)
					obj.AddComponent<Rigidbody>();
				
				obj.collider.isTrigger = false;
				obj.collider.enabled = true;
				obj.rigidbody.isKinematic = false;
				obj.GetComponent<ThrowableHouse>().enabled = true;
				break;
			default:
				if (carrying1.tag == "car") {
					ThrowableCar car = carrying1.GetComponent<ThrowableCar>();
					if (!car) {
						carrying1.AddComponent<ThrowableCar>().enabled = false;
					}
				}
				currentThrowable = carrying1.GetComponent<Throwable>();
				currentThrowable.enabled = false;
				if (carrying1.collider)
					carrying1.collider.enabled = false;
				if (carrying1.rigidbody)
					carrying1.rigidbody.isKinematic = true;
				carrying1.transform.parent = ragdollLimbs.rHand.transform;
				carrying1.transform.localPosition = Vector3.zero;
				carrying1.transform.rotation = ragdollLimbs.rHand.transform.rotation;
				break;
				
			}
		}
		
		// Direction comes from the hit position passed through TransformPoint. A non-zero blastMod
		// replaces it; for example, blastMod (0, 1, 0) with expPower 500000 pushes straight up at
		// 500000.
		Vector3 force = transform.TransformPoint(blastDir).normalized * expPower;
		if (blastMod != Vector3.zero)
			force = blastMod * expPower;
		
		yield return new WaitForFixedUpdate();
		// Durations add up to a cap of settings[0, 7]; for example, .5 seconds left plus a new 1
		// gives 1.5 if the cap allows.
		blastDurationMod = Mathf.Clamp(blastDurationMod + duration, 0 , GlobalSettings.settings[0, 7]);
		// An already ragdolled body only gets the new force. During PS_GetUp the state is left
		// alone and no force is applied.
		if (eCurrentState == ePlayerStates.PS_Ragdoll) {
			rigidbody.AddForce(force);
			rigidbody.AddTorque(force, ForceMode.Force);
		} else if (eCurrentState != ePlayerStates.PS_GetUp) {
			StateTransition(ePlayerStates.PS_Ragdoll);
			SetRagdoll();
			rigidbody.AddForce(force);
			rigidbody.AddTorque(force, ForceMode.Force);
		}
		
		while (true) {
			yield return null;
			
			blastDurationMod -= Time.deltaTime;
			if (blastDurationMod <= 0) {
				blastDurationMod = 0;
				break;
			}
		}
		// GetUp runs once the shared timer has fully drained.
		StartCoroutine(GetUp());
	}
	
	protected virtual void OnAnimatorIK(int layerIndex)
	{
		// Foot IK is skipped while the animator is disabled by the ragdoll.
		if (anim.enabled) {
			FootIK(anim.GetBoneTransform(HumanBodyBones.LeftFoot), AvatarIKGoal.LeftFoot);	
			FootIK(anim.GetBoneTransform(HumanBodyBones.RightFoot), AvatarIKGoal.RightFoot);
		}
	}
	
	private void GrabIK(GameObject obj, Transform hand, AvatarIKGoal handGoal)
	{
		// Hand IK weight follows the armCurve animation curve, and the hand goal is the object's
		// position.
		anim.SetIKPositionWeight(handGoal, anim.GetFloat("armCurve"));
		anim.SetIKRotationWeight(handGoal, anim.GetFloat("armCurve"));
		anim.SetIKPosition(handGoal, obj.transform.position);
		// grabHeight uses the same formula for either hand.
		if(handGoal == AvatarIKGoal.LeftHand)
			grabHeight = transform.TransformDirection(obj.transform.position).y;
		else if(handGoal == AvatarIKGoal.RightHand)
			grabHeight = transform.TransformDirection(obj.transform.position).y;
	}
}
