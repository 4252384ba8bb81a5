/*
 * Two-player follow camera. Each frame it sets outlines for players hidden behind buildings or
 * rubble and places an anchor at the players' midpoint, turned to face across the line between
 * them. It then picks far, medium or close framing from GameLogic.playerDist and computes a target
 * position and pitch for that state, and SetCam eases toward the target at camSpeed. Each state
 * change restarts the Transition coroutine, which reshapes camSpeed. StartGameOver switches to a
 * state Update leaves alone while a coroutine flies to the winner and orbits it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CameraBehavior : MonoBehaviour {
	public	float camSpeed = 1f;
	public  bool debug;
	private GameObject p1;
	private GameObject p2;
	public	GameObject camAncor;
	public 	float	camMinAngle;
	public	float	camMaxAngle;
	public 	float camMinDist;
	public 	float camMaxDist;
	public	float camOffSet;
	public 	float camRotOffSet;
	private float dist;

	public  float camZ;
	public  float camY;
	public  Quaternion camAngle;

	Vector3 camPosi;
	Transform playerRef;
	Vector3 camRot;
	GameLogic gameLogic;

    /// <summary>
    /// Renderers currently faded out; FadeOut adds and FadeIn removes, and CheckFadeOut uses the
    /// list to avoid starting a second fade on one renderer.
    /// </summary>
    List<Renderer> objFades = new List<Renderer>();

	enum eCamStates {
		CS_FarCam,
		CS_MedCam,
		CS_CloseCam,
		CS_GameOver,
		CS_Max
	}

	private eCamStates eCurrentState = eCamStates.CS_FarCam;


	/// <summary>
	/// StopAllCoroutines cancels every coroutine on this component, fades and the game-over flight
	/// included, before the new Transition starts.
	/// </summary>
	void StateTransition(eCamStates newState) {
        if(debug) {
          Debug.Log ("CAMERA: Going from " + eCurrentState + "to " + newState);
        }
		eCurrentState = newState;
		StopAllCoroutines ();
		StartCoroutine (Transition());
	}

	/// <summary>
	/// For the first second camSpeed tracks 2 + 2 * perc, with perc as dist / camMaxDist floored at
	/// 0.2: dist 50 and max 100 give 3. Afterwards it walks toward the state's settings entry by
	/// one per second.
	/// </summary>
	IEnumerator Transition() {
		float t = 0;
		while (true) {
			t += Time.deltaTime;

			float perc = Mathf.Clamp(dist / camMaxDist, 0.2f, Mathf.Infinity);
			camSpeed = 2.0f + (2.0f * perc);

			if (t >= 1) {
				break;
			}
			yield return null;
		}

		if(eCurrentState == eCamStates.CS_FarCam) {
		  // Starting from 3 with a target of 5, this climbs for about two seconds.
		  if (camSpeed < GlobalSettings.cameraSettings[0,3]) {
			  while (true) {
			    camSpeed += Time.deltaTime;
			    if (camSpeed >= GlobalSettings.cameraSettings[0,3]) {
				    break;
			    }
			    yield return null;
			  }
      }
		  else if (camSpeed > GlobalSettings.cameraSettings[0,3]) {
			  while (true) {
			    camSpeed -= Time.deltaTime;
			    if (camSpeed <= GlobalSettings.cameraSettings[0,3]) {
				    break;
			    }
			    yield return null;
			  }
      }

			// Snaps to the exact target to drop the last frame's overshoot.
			camSpeed = GlobalSettings.cameraSettings[0,3];
    }

    // The same ramp for the medium state, toward entry [0,9]; the close state below uses [0,13].
    if(eCurrentState == eCamStates.CS_MedCam) {
		  if (camSpeed < GlobalSettings.cameraSettings[0,9]) {
			  while (true) {
			    camSpeed += Time.deltaTime;
			    if (camSpeed >= GlobalSettings.cameraSettings[0,9]) {
				    break;
			    }
			    yield return null;
			  }
      }
		  else if (camSpeed > GlobalSettings.cameraSettings[0,9]) {
			  while (true) {
			    camSpeed -= Time.deltaTime;
			    if (camSpeed <= GlobalSettings.cameraSettings[0,9]) {
				    break;
			    }
			    yield return null;
			  }
      }

			camSpeed = GlobalSettings.cameraSettings[0,9];
    }

    if(eCurrentState == eCamStates.CS_CloseCam) {
		  if (camSpeed < GlobalSettings.cameraSettings[0,13]) {
			  while (true) {
			    camSpeed += Time.deltaTime;
			    if (camSpeed >= GlobalSettings.cameraSettings[0,13]) {
				    break;
			    }
			    yield return null;
			  }
      }
		  else if (camSpeed > GlobalSettings.cameraSettings[0,13]) {
			  while (true) {
			    camSpeed -= Time.deltaTime;
			    if (camSpeed <= GlobalSettings.cameraSettings[0,13]) {
				    break;
			    }
			    yield return null;
			  }
      }

			camSpeed = GlobalSettings.cameraSettings[0,13];
    }
	}

	/// <summary>
	/// p1 and p2 are captured once here and used by SetAncorPosi, while other methods read
	/// GameLogic.player1Obj and player2Obj on each call.
	/// </summary>
	void Start() {
	  gameLogic = GameObject.Find("GameLogic").GetComponent<GameLogic>();
		p1 = GameLogic.player1Obj;
		p2 = GameLogic.player2Obj;
	  camAncor = GameObject.Find("camAncor");
	}

    /// <summary>
    /// The renderer is listed before the first yield so it is already marked as fading; alpha then
    /// drops 0.05 per step until it reaches 0.5, about ten steps from full opacity.
    /// </summary>
    IEnumerator FadeOut(Renderer obj)
    {
	    objFades.Add(obj);

	    yield return true;

		while (true) {
			Color color = obj.material.color;
			color.a = color.a - 0.05f;
			obj.material.color = color;

			if (color.a <= 0.5) {
				break;
			}
			yield return new WaitForSeconds (0.01f);
		}
    }
	
    /// <summary>
    /// Delisted immediately; alpha rises 0.02 per step until 1, about 25 steps from 0.5.
    /// </summary>
    IEnumerator FadeIn(Renderer obj)
    {
	    objFades.Remove(obj);

		while (true) {
			Color color = obj.material.color;
			color.a = color.a + 0.02f;
			obj.material.color = color;
			
			if (color.a >= 1f) {
				break;
			}
			yield return new WaitForSeconds (0.01f);
		}
    }

    /// <summary>
    /// Fades a hit only if it has a renderer, is not already fading, and is nearer the camera than
    /// the given player.
    /// </summary>
    void CheckFadeOut(RaycastHit[] hit, GameObject player) {
	    for(int s = 0; s < hit.Length; s++) {
		    GameObject colObj = hit[s].collider.gameObject;
		    if(colObj.renderer) {
			    bool fadeFlag = false;
			    for(int k = 0; k < objFades.Count; k++) {
				    if(colObj.renderer == objFades[k]) {
					    fadeFlag = true;
			    	}
		  	  }

				if(!fadeFlag
				&& Vector3.Distance(transform.position, hit[s].collider.transform.position) < Vector3.Distance(transform.position, player.transform.position))
				{
					StartCoroutine(FadeOut(colObj.renderer));
				}
        	}
    	}
    }
    /// <summary>
    /// Casts from the camera through a point 3 units above each player, only as far as that point,
    /// so any building or rubble hit lies between camera and player and turns that player's outline
    /// on.
    /// </summary>
    void CharacterOutline() {
      Vector3 p1Posi = GameLogic.player1Obj.transform.position;

      p1Posi.y += 3;
      Vector3 p2Posi = GameLogic.player2Obj.transform.position;
      p2Posi.y += 3;

      LayerMask mask = (1 << LayerMask.NameToLayer("Building")) ;
      LayerMask rubbleMask = (1 << LayerMask.NameToLayer("rubble")) ;

      Vector3 screenP1 = Camera.main.WorldToScreenPoint(p1Posi);
      Vector3 screenP2 = Camera.main.WorldToScreenPoint(p2Posi);
      Ray screenRay1 = Camera.main.ScreenPointToRay(screenP1);
      Ray screenRay2 = Camera.main.ScreenPointToRay(screenP2);

      float dist1 = Vector3.Distance(p1Posi, Camera.main.transform.position);
      float dist2 = Vector3.Distance(p2Posi, Camera.main.transform.position);
      RaycastHit[] hit = Physics.RaycastAll(screenRay1, dist1, mask|rubbleMask);
      RaycastHit[] hit2 = Physics.RaycastAll(screenRay2, dist2, mask|rubbleMask);

	    CheckOutline(hit, GameLogic.player1Obj);
	    CheckOutline(hit2, GameLogic.player2Obj);
    }

    void CheckOutline(RaycastHit[] hit, GameObject player) {
      if(hit.Length >= 1) {
        player.GetComponent<UnitPlayer>().ActivateOutline();
      }
      else {
        player.GetComponent<UnitPlayer>().DeactivateOutline();
      }
    }

    /// <summary>
    /// Same casting scheme at 1 unit above each player, buildings only. Hits are faded out, then
    /// each faded renderer is faded back in if neither ray hits it any more or it is farther from
    /// the camera than player1.
    /// </summary>
    void ObjFade() {

      Vector3 p1Posi = GameLogic.player1Obj.transform.position;
      p1Posi.y += 1;
      Vector3 p2Posi = GameLogic.player2Obj.transform.position;
      p2Posi.y += 1;

      LayerMask mask = (1 << LayerMask.NameToLayer("Building")) ;

      Vector3 screenP1 = Camera.main.WorldToScreenPoint(p1Posi);
      Vector3 screenP2 = Camera.main.WorldToScreenPoint(p2Posi);
      Ray screenRay1 = Camera.main.ScreenPointToRay(screenP1);
      Ray screenRay2 = Camera.main.ScreenPointToRay(screenP2);

      float dist1 = Vector3.Distance(p1Posi, Camera.main.transform.position);
      float dist2 = Vector3.Distance(p2Posi, Camera.main.transform.position);
      RaycastHit[] hit = Physics.RaycastAll(screenRay1, dist1, mask);
      RaycastHit[] hit2 = Physics.RaycastAll(screenRay2, dist2, mask);

	  CheckFadeOut(hit, GameLogic.player1Obj);
	  CheckFadeOut(hit2, GameLogic.player2Obj);


		for(int s = 0; s < objFades.Count; s++) {
			bool reset = false;
			for(int k = 0; k < hit.Length; k++) {
				if(objFades[s] == hit[k].collider.gameObject.renderer) {
					reset = true;
				}
			}
			for(int k = 0; k < hit2.Length; k++) {
				if(objFades[s] == hit2[k].collider.gameObject.renderer) {
					reset = true;
				}
			}
			if(!reset
			|| (Vector3.Distance(transform.position, objFades[s].collider.transform.position) > Vector3.Distance(transform.position, GameLogic.player1Obj.transform.position))) {
				StartCoroutine(FadeIn(objFades[s]));
			}
		}
	}

	void Update () {
	    CharacterOutline();
		// Thresholds: far goes to medium below 70, medium to far above 70, medium to close below
		// 25, close to medium above 30. The 25 to 30 gap keeps close and medium from toggling, so
		// a dist of 27 stays in whichever state is current.
		dist = GameLogic.playerDist;
		SetAncorPosi ();
		switch (eCurrentState) {

		// The state method runs before any switch, so on a switching frame SetCam still uses the
		// old state's target.
		case eCamStates.CS_FarCam:
			SetCamFar();
			if(dist < 70)
				StateTransition(eCamStates.CS_MedCam);
			SetCam();
			break;
		case eCamStates.CS_MedCam:
			SetCamMed();
			if(dist > 70)
				StateTransition(eCamStates.CS_FarCam);
			else if(dist < 25)
				StateTransition(eCamStates.CS_CloseCam);
			SetCam();
			break;
		case eCamStates.CS_CloseCam:
			SetCamClose();
			if(dist > 30)
				StateTransition(eCamStates.CS_MedCam);
			SetCam();
			break;
		// Only the anchor and outlines are updated in this state; GoToStartPosi moves the camera.
		case eCamStates.CS_GameOver:
			break;
		default:
			break;

		}
	}

  public void StartGameOver() {
    // The transition runs first because its StopAllCoroutines would otherwise cancel the flight
    // coroutine started below.
    StateTransition(eCamStates.CS_GameOver);
    camSpeed = GlobalSettings.cameraSettings[0,16];
    StartCoroutine(GoToStartPosi());
  }

  /// <summary>
  /// Waits until the winner reports PS_Ready, plus one frame. It then lerps to a point offset along
  /// the winner's forward and up by settings [0,15] and [0,14], turned 180 degrees in yaw and 30 in
  /// pitch from the winner. t grows at camSpeed per second, so 0.5 takes two seconds. After that it
  /// orbits 5 units above the winner indefinitely.
  /// </summary>
  IEnumerator GoToStartPosi() {
    UnitPlayer player = GameLogic.winner.GetComponent<UnitPlayer>();

    while(true) {
      if(player.eCurrentState == UnitPlayer.ePlayerStates.PS_Ready) {
        break;
      }
      yield return null;
    }
    yield return null;

    Vector3 startPosi = transform.position;
    Vector3 winnerPosi = GameLogic.winner.transform.position;
    Vector3 targetPosi = winnerPosi + (GameLogic.winner.transform.forward * GlobalSettings.cameraSettings[0,15])
                          + (GameLogic.winner.transform.up * GlobalSettings.cameraSettings[0,14]);
    Vector3 lookAtVec = winnerPosi;
    lookAtVec.y += 5;

    Quaternion startRot = transform.rotation;
    Vector3 targetRot = GameLogic.winner.transform.rotation.eulerAngles;
    targetRot.y += 180;
    targetRot.x += 30;

    float t = 0;

		while (true) {
			t += Time.deltaTime * camSpeed;

      transform.position = Vector3.Lerp(startPosi, targetPosi, t);
      transform.rotation = Quaternion.Lerp(startRot, Quaternion.Euler(targetRot), t);

			if (t >= 1) {
        transform.position = targetPosi;
        transform.rotation = Quaternion.Euler(targetRot);
        break;
			}
			yield return null;
		}

    camSpeed = GlobalSettings.cameraSettings[0,17];
    while(true) {
      yield return null;
      transform.RotateAround(lookAtVec, Vector3.up, Time.deltaTime * camSpeed);
    }
  }

	void SetAncorPosi() {
		// lPlayer and rPlayer are ordered by their horizontal position on screen.
		Vector3 avg = (p1.transform.position + p2.transform.position) * 0.5f;
		camAncor.transform.position = avg;

		if(Camera.main.WorldToViewportPoint(p1.transform.position).x <
		   Camera.main.WorldToViewportPoint(p2.transform.position).x)
		{
			GameLogic.lPlayer = p1.transform.position;
			GameLogic.rPlayer = p2.transform.position;
		}
		else
		{
			GameLogic.lPlayer = p2.transform.position;
			GameLogic.rPlayer = p1.transform.position;
		}
        Vector3 lineVec = GameLogic.lPlayer - GameLogic.rPlayer;
        // The cross product's magnitude is the sine of the angle between the player line and
        // vertical; at 0.5 or less (within 30 degrees of vertical, or players on the same spot
        // giving zero) the current camera yaw is kept.
        Vector3 orthoVec = Vector3.Cross(lineVec.normalized, Vector3.up);
        if (orthoVec.magnitude <= 0.5f)
        {
            camRot = transform.rotation.eulerAngles;
        }
        else
        {
            // Example: lPlayer (-10,0,0) and rPlayer (10,0,0) give a line of (-1,0,0), a cross of
            // (0,0,-1), an angle of 0 from back, and so yaw 0.
            float tempAngle = Vector3.Angle(Vector3.back, orthoVec);
            tempAngle = (Vector3.Cross((GameLogic.lPlayer - GameLogic.rPlayer).normalized, Vector3.up)).x < 0 ? tempAngle : -tempAngle;
            camRot = new Vector3(0, tempAngle, 0);
        }

		camAncor.transform.rotation = Quaternion.Euler(camRot);

		// camPosi is overwritten by the state method Update calls next; only yaw is kept, and the
		// state method supplies the pitch.
		camPosi = camAncor.transform.position;
        camRot = camAncor.transform.rotation.eulerAngles;
		camRot.z = 0;
        camRot.x = 0;
		camAncor.transform.rotation = Quaternion.Euler(camRot);
	}

	void SetCamClose() {
		camY = GlobalSettings.cameraSettings[0,10];
		camZ = GlobalSettings.cameraSettings[0,11];
	    camRotOffSet = GlobalSettings.cameraSettings[0,12];
		// convDist is floored at 0.2 with no upper limit, so close framing keeps scaling with
		// distance; the up offset is doubled.
		float convDist = Mathf.Clamp(dist/camMaxDist, 0.2f, Mathf.Infinity);
		Vector3 upVec = (camAncor.transform.TransformDirection(Vector3.up) * camY) * convDist;
		Vector3 backVec = (camAncor.transform.TransformDirection(Vector3.back) * camZ) * convDist;
        upVec = upVec * 2;
		camPosi = camAncor.transform.position - (backVec + upVec);
		camRot.x = camRotOffSet;
	}

	void SetCamMed() {
		float convDist = Mathf.Clamp(dist/camMaxDist, 0.2f, Mathf.Infinity);
		// camZ = -clamp(s6 - (convDist*100 - 25)*3, s5, s6) and pitch = clamp((convDist*100 -
		// 50)*0.8 + 40, s7, s8), using the settings columns named. At convDist 0.5 this gives s6 -
		// 75 before the clamp and a pitch of 40; the back offset is further scaled by 0.8.
		camZ = Mathf.Clamp(GlobalSettings.cameraSettings[0,6] - (convDist * 100 - 25) * 3, GlobalSettings.cameraSettings[0,5], GlobalSettings.cameraSettings[0,6])*-1;
		camY = -160;
        camRotOffSet = Mathf.Clamp((convDist * 100 - 50) * 0.8f + 40, GlobalSettings.cameraSettings[0,7], GlobalSettings.cameraSettings[0,8]);
		Vector3 upVec = (camAncor.transform.TransformDirection(Vector3.up) * camY) * convDist;
        Vector3 backVec = (camAncor.transform.TransformDirection(Vector3.back) * camZ) * convDist * 0.8f;

			camPosi = camAncor.transform.position - (backVec + upVec);
			camRot.x = camRotOffSet;
	}

	void SetCamFar() {
        
		camY = GlobalSettings.cameraSettings[0,0];
		camZ = GlobalSettings.cameraSettings[0,1];
	    camRotOffSet = GlobalSettings.cameraSettings[0,2];
	    // Clamped to 0.9 here, so far framing stops widening once dist passes 90% of camMaxDist.
	    float convDist = Mathf.Clamp(dist/camMaxDist, 0.2f, 0.9f);
		Vector3 upVec = (camAncor.transform.TransformDirection(Vector3.up) * camY) * convDist;
		Vector3 backVec = (camAncor.transform.TransformDirection(Vector3.back) * camZ) * convDist;
		camPosi = camAncor.transform.position - (backVec + upVec);

		camRot.x = camRotOffSet;

	}



	/// <summary>
	/// Each frame covers deltaTime*camSpeed of the remaining gap: speed 4 at 60 fps closes about
	/// 6.7% per frame, easing out as it nears the target.
	/// </summary>
	void SetCam() {
		transform.position = Vector3.Slerp(transform.position, camPosi, Time.deltaTime * camSpeed);
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(camRot), Time.deltaTime * camSpeed);
	}
}
