/*
 * Connects a UnitPlayer on the same object to one player's static input events, chosen by its
 * playerNum, and turns each event into a call on that player. Handlers are attached in OnEnable
 * and removed in OnDisable, so a disabled player gets no input. Awake caches the UnitPlayer before
 * either runs. The jump release, attack release and throw power events are not subscribed here.
 */
using UnityEngine;

public class PlayerInputEventListener : MonoBehaviour {
    /// <summary>
    /// Set in Awake and used by OnEnable and OnDisable, so the object must carry a UnitPlayer or
    /// both will throw.
    /// </summary>
    UnitPlayer player;

    void Awake() {
        player = GetComponent<UnitPlayer>();
    }

    void OnEnable() {
        // Any playerNum other than 1 or 2 subscribes to nothing. OnDisable must see the same
        // playerNum as this call, or the handlers stay attached.
        switch (player.playerNum) {
            case 1:
                Player1InputEventManager.onJumpPress += onJumpPress;
                Player1InputEventManager.onAttackPress += onAttackPress;
                Player1InputEventManager.onUtilityPress += onUtilityPress;
                Player1InputEventManager.onBlockPress += onBlockPress;
                Player1InputEventManager.onBlockRelease += onBlockRelease;
                Player1InputEventManager.onStartPress += onStartPress;
                Player1InputEventManager.onSelectPress += onSelectPress;
                Player1InputEventManager.onGTPress += onGTPress;
                Player1InputEventManager.onGTRelease += onGTRelease;
                Player1InputEventManager.onMoveAxis += onMoveAxis;
                Player1InputEventManager.onAimAxis += onAimAxis;
                break;
            case 2:
                Player2InputEventManager.onJumpPress += onJumpPress;
                Player2InputEventManager.onAttackPress += onAttackPress;
                Player2InputEventManager.onUtilityPress += onUtilityPress;
                Player2InputEventManager.onBlockPress += onBlockPress;
                Player2InputEventManager.onBlockRelease += onBlockRelease;
                Player2InputEventManager.onStartPress += onStartPress;
                Player2InputEventManager.onSelectPress += onSelectPress;
                Player2InputEventManager.onGTPress += onGTPress;
                Player2InputEventManager.onGTRelease += onGTRelease;
                Player2InputEventManager.onMoveAxis += onMoveAxis;
                Player2InputEventManager.onAimAxis += onAimAxis;
                break;
            default:
                break;
        }
    }

    void OnDisable() {
        // This list must match OnEnable exactly. A handler left on a static event keeps this
        // component referenced and keeps receiving input after it is disabled.
        switch (player.playerNum) {
            case 1:
                Player1InputEventManager.onJumpPress -= onJumpPress;
                Player1InputEventManager.onAttackPress -= onAttackPress;
                Player1InputEventManager.onUtilityPress -= onUtilityPress;
                Player1InputEventManager.onBlockPress -= onBlockPress;
                Player1InputEventManager.onBlockRelease -= onBlockRelease;
                Player1InputEventManager.onStartPress -= onStartPress;
                Player1InputEventManager.onSelectPress -= onSelectPress;
                Player1InputEventManager.onGTPress -= onGTPress;
                Player1InputEventManager.onGTRelease -= onGTRelease;
                Player1InputEventManager.onMoveAxis -= onMoveAxis;
                Player1InputEventManager.onAimAxis -= onAimAxis;
                break;
            case 2:
                Player2InputEventManager.onJumpPress -= onJumpPress;
                Player2InputEventManager.onAttackPress -= onAttackPress;
                Player2InputEventManager.onUtilityPress -= onUtilityPress;
                Player2InputEventManager.onBlockPress -= onBlockPress;
                Player2InputEventManager.onBlockRelease -= onBlockRelease;
                Player2InputEventManager.onStartPress -= onStartPress;
                Player2InputEventManager.onSelectPress -= onSelectPress;
                Player2InputEventManager.onGTPress -= onGTPress;
                Player2InputEventManager.onGTRelease -= onGTRelease;
                Player2InputEventManager.onMoveAxis -= onMoveAxis;
                Player2InputEventManager.onAimAxis -= onAimAxis;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The flag is ignored, so Jump is called both on the first frame and on every held frame.
    /// </summary>
    void onJumpPress(bool isPress) {
        player.Jump();
    }

    void onAttackPress(bool isPress) {
        // Only attack forwards the flag, so UnitPlayer can tell the first pressed frame (true)
        // from held frames (false).
        player.Attack(isPress);
    }

    void onBlockPress(bool isPress) {
        // Called on every frame any block button is held, not only when it goes down.
        player.Block();
    }

    void onBlockRelease() {
        player.stopBlock();
    }

    void onUtilityPress(bool isPress) {
        player.Utility();
    }

    void onStartPress(bool isPress) {
        // Start and select only log the flag and do nothing else.
        Debug.Log(isPress);
    }

    void onSelectPress(bool isPress) {
        Debug.Log(isPress);
    }

    void onGTPress(bool isPress) {
        // Called on every frame the trigger stays past the threshold, including the first.
        player.GrabThrow();
    }

    void onGTRelease(bool isPress) {
        player.ReleaseGrabThrow();
    }

    void onMoveAxis(float vAxis, float hAxis) {
        // Argument order is kept: vertical first, then horizontal.
        player.Move(vAxis, hAxis);
    }

    void onAimAxis(float vAxis, float hAxis) {
        // The arguments are swapped here: Aim receives horizontal first, then vertical.
        player.Aim(hAxis, vAxis);
    }
}
