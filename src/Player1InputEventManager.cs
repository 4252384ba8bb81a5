/*
 * Polls the player-one controller every frame through Unity Input names with a p1 prefix and
 * raises a static event for each action, skipping any event with no subscribers. Press events pass
 * true on the first frame and false on each later frame the button is held. Release events pass
 * true on the frame the button comes up, and stick axes are sent every frame, vertical first.
 */
using UnityEngine;

public class Player1InputEventManager : MonoBehaviour {
	//  Delegate's declaration
	public delegate void JumpPressHandler(bool isPress);
	public delegate void JumpReleaseHandler(bool isPress);
	public delegate void AttackReleaseHandler(bool isPress);
	public delegate void AttackPressHandler(bool isPress);
	public delegate void BlockPressHandler(bool isPress);
	public delegate void BlockReleaseHandler();
	public delegate void UtilityPressHandler(bool isPress);
	public delegate void StartPressHandler(bool isPress);
	public delegate void SelectPressHandler(bool isPress);
	public delegate void GTPressHandler(bool isPress);
	public delegate void GTReleaseHandler(bool isPress);
	public delegate void ThrowPowerHandler(float axis);
	public delegate void MoveAxisHandler(float vAxis, float hAxis);
	public delegate void AimAxisHandler(float vAxis, float hAxis);

	public static event JumpPressHandler onJumpPress;
	public static event JumpReleaseHandler onJumpRelease;
	public static event AttackReleaseHandler onAttackRelease;
	public static event AttackPressHandler onAttackPress;
	public static event BlockPressHandler onBlockPress;
	public static event BlockReleaseHandler onBlockRelease;
	public static event UtilityPressHandler onUtilityPress;
	public static event StartPressHandler onStartPress;
	public static event SelectPressHandler onSelectPress;
	public static event GTPressHandler onGTPress;
	public static event GTReleaseHandler onGTRelease;
	public static event ThrowPowerHandler onThrowPower;
	public static event MoveAxisHandler onMoveAxis;
	public static event AimAxisHandler onAimAxis;

	/// <summary>
	/// Latches the right trigger so that onGTPress(true) fires once per pull.
	/// </summary>
	private bool isTriggerDown;

	void Update() {
		if(onJumpPress != null) {
			if (Input.GetButtonDown("p1A")) {
				onJumpPress(true);
			} else if(Input.GetButton("p1A")) {
				onJumpPress(false);
			}
		}
		
		if(onJumpRelease != null && Input.GetButtonUp("p1A")) {
			onJumpRelease(true);
		}
		
		if(onAttackPress != null) {
			if (Input.GetButtonDown("p1X")) {
				onAttackPress(true);
			} else if(Input.GetButton("p1X")) {
				onAttackPress(false);
			}
		}
		
		if(onAttackRelease != null && Input.GetButtonUp("p1X")) {
			onAttackRelease(true);
		}
		
		// Y, LB and RB all count as block; the else-if chain reports only the first of them that
		// is down or held.
		if(onBlockPress != null) {
			if (Input.GetButtonDown("p1Y")) {
				onBlockPress(true);
			} else if(Input.GetButton("p1Y")) {
				onBlockPress(false);
			} else if(Input.GetButtonDown("p1LB")) {
				onBlockPress(true);
			} else if(Input.GetButton("p1LB")) {
				onBlockPress(false);
			} else if(Input.GetButtonDown("p1RB")) {
				onBlockPress(true);
			} else if(Input.GetButton("p1RB")) {
				onBlockPress(false);
			}
		} 
		
		if(onBlockRelease != null) {
			if(Input.GetButtonUp("p1Y") || Input.GetButtonUp("p1LB") || Input.GetButtonUp("p1RB")) {
				onBlockRelease();
			}
		}
		
		if(onUtilityPress != null) {
			if (Input.GetButtonDown("p1B")) {
				onUtilityPress(true);
			} else if(Input.GetButton("p1B")) {
				onUtilityPress(false);
			}
		}
		
		if(onStartPress != null) {
			if (Input.GetButtonDown("p1Start")) {
				onStartPress(true);
			} else if(Input.GetButton("p1Start")) {
				onStartPress(false);
			}
		}
		
		if(onSelectPress != null) {
			if (Input.GetButtonDown("p1Select")) {
				onSelectPress(true);
			} else if(Input.GetButton("p1Select")) {
				onSelectPress(false);
			}
		}
		
		// The trigger is an axis, compared by absolute value with the threshold in
		// GlobalSettings.settings[0,4]. On the pulling frame both onGTPress(true) and
		// onGTPress(false) fire. On the frame it drops below the threshold, onGTRelease fires once,
		// but only when onGTPress has subscribers, and a value exactly at the threshold changes nothing.
		if(onGTPress != null) {
			if(Mathf.Abs(Input.GetAxis("p1RT")) > GlobalSettings.settings[0,4]) {
				if(!isTriggerDown) {
					onGTPress(true);
					isTriggerDown = true;
				}
				onGTPress(false);
			}
			else if(Mathf.Abs(Input.GetAxis("p1RT")) < GlobalSettings.settings[0,4]) {
				if(onGTRelease != null && isTriggerDown) {
					onGTRelease(true);
				}
				isTriggerDown = false;
			}
		}
		
		// Vertical comes before horizontal, matching handlers such as
		// TutorialMenu.MoveSelection(yAxis, xAxis).
		if(onMoveAxis != null) {
			onMoveAxis(Input.GetAxis("p1Vertical1"), Input.GetAxis("p1Horizontal1"));
		}
		
		if(onAimAxis != null) {
			onAimAxis(Input.GetAxis("p1Vertical2"), Input.GetAxis("p1Horizontal2"));
		}
	}
}
