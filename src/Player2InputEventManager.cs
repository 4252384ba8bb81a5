/*
 * Polls player two's controller every frame and republishes each button, trigger and stick as a
 * static event that any script can subscribe to. Button events pass true on the frame the button
 * goes down and false on each later frame it stays held, while release events fire once on the
 * frame it comes up. Block merges three buttons into one event. The right trigger is an analog
 * axis, so it is turned into press and release events by comparing it with a threshold from
 * GlobalSettings and remembering the state in isTriggerDown. Stick axes are sent every frame while
 * someone listens.
 */
using UnityEngine;

public class Player2InputEventManager : MonoBehaviour {
    public delegate void JumpPressHandler(bool isPress);
    public static event JumpPressHandler onJumpPress;
    public delegate void JumpReleaseHandler(bool isPress);
    public static event JumpReleaseHandler onJumpRelease;
    public delegate void AttackReleaseHandler(bool isPress);
    public static event AttackReleaseHandler onAttackRelease;
    public delegate void AttackPressHandler(bool isPress);
    public static event AttackPressHandler onAttackPress;
    public delegate void BlockPressHandler(bool isPress);
    public static event BlockPressHandler onBlockPress;
    public delegate void BlockReleaseHandler();
    public static event BlockReleaseHandler onBlockRelease;
    public delegate void UtilityPressHandler(bool isPress);
    public static event UtilityPressHandler onUtilityPress;
    public delegate void StartPressHandler(bool isPress);
    public static event StartPressHandler onStartPress;
    public delegate void SelectPressHandler(bool isPress);
    public static event SelectPressHandler onSelectPress;
    public delegate void GTPressHandler(bool isPress);
    public static event GTPressHandler onGTPress;
    public delegate void GTReleaseHandler(bool isPress);
    public static event GTReleaseHandler onGTRelease;
    public delegate void ThrowPowerHandler(float axis);
    public static event ThrowPowerHandler onThrowPower;
    public delegate void MoveAxisHandler(float vAxis, float hAxis);
    public static event MoveAxisHandler onMoveAxis;
    public delegate void AimAxisHandler(float vAxis, float hAxis);
    public static event AimAxisHandler onAimAxis;

    /// <summary>
    /// Remembers that the trigger is past the threshold, so onGTPress(true) fires once per pull and
    /// onGTRelease fires only after a press.
    /// </summary>
    bool isTriggerDown;

    void Update() {
        // The events are invoked directly, so each block checks for null first and skips reading
        // input when nobody is subscribed.
        if(onJumpPress != null) {
            if(Input.GetButtonDown("p2A")) {
                onJumpPress(true);
            } else if(Input.GetButton("p2A")) {
                onJumpPress(false);
            }
        }
        if(onJumpRelease != null) {
            if(Input.GetButtonUp("p2A")) {
                onJumpRelease(true);
            }
        }

        if(onAttackPress != null) {
            if(Input.GetButtonDown("p2X")) {
                onAttackPress(true);
            } else if(Input.GetButton("p2X")) {
                onAttackPress(false);
            }
        }
        if(onAttackRelease != null) {
            if(Input.GetButtonUp("p2X")) {
                onAttackRelease(true);
            }
        }

        // The else-if chain sends at most one block call per frame, and Y wins over LB and RB:
        // with Y held and LB newly pressed, only onBlockPress(false) is sent.
        if(onBlockPress != null) {
          if(Input.GetButtonDown("p2Y")) {
                onBlockPress(true);
            } else if(Input.GetButton("p2Y")) {
                onBlockPress(false);
            }else if(Input.GetButtonDown("p2LB")) {
                onBlockPress(true);
            } else if(Input.GetButton("p2LB")) {
                onBlockPress(false);
            }else if(Input.GetButtonDown("p2RB")) {
                onBlockPress(true);
            } else if(Input.GetButton("p2RB")) {
                onBlockPress(false);
            }
        }
        if(onBlockRelease != null) {
            // Fires when any of the three buttons comes up, even if another block button is still
            // held.
            if(Input.GetButtonUp("p2Y")||Input.GetButtonUp("p2LB")||Input.GetButtonUp("p2RB")) {
                onBlockRelease();
            }
        }

        if(onUtilityPress != null) {
            if(Input.GetButtonDown("p2B")) {
                onUtilityPress(true);
            } else if(Input.GetButton("p2B")) {
                onUtilityPress(false);
            }
        }
        if(onStartPress != null) {
            if(Input.GetButtonDown("p2Start")) {
                onStartPress(true);
            } else if(Input.GetButton("p2Start")) {
                onStartPress(false);
            }
        }
        if(onSelectPress != null) {
            if(Input.GetButtonDown("p2Select")) {
                onSelectPress(true);
            } else if(Input.GetButton("p2Select")) {
                onSelectPress(false);
            }
        }
        if(onGTPress != null) {
            // With a threshold of 0.2, a trigger reading of 0.5 counts as down and 0.1 as up.
            if(Mathf.Abs(Input.GetAxis("p2RT")) > GlobalSettings.settings[0,4]) {
                if(!isTriggerDown){
                    onGTPress(true);
                    isTriggerDown=true;
                }
                // This also runs on the first frame, so subscribers get true and then false in the
                // same frame the trigger passes the threshold.
                onGTPress(false);
            } else if(Mathf.Abs(Input.GetAxis("p2RT")) < GlobalSettings.settings[0,4]) {
                if(onGTRelease != null && isTriggerDown) {
                    onGTRelease(true);
                }
                isTriggerDown=false;
            }
        }

        if(onMoveAxis != null) {
            // Vertical comes first, then horizontal. Zero values are still sent, so listeners
            // receive a call every frame even with the stick centred.
            onMoveAxis(Input.GetAxis("p2Vertical1"), Input.GetAxis("p2Horizontal1"));
        }
        if(onAimAxis != null) {
            onAimAxis(Input.GetAxis("p2Vertical2"), Input.GetAxis("p2Horizontal2"));
        }
    }
}
