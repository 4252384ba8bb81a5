/*
 * Shoots a rope end out from the character and pulls it back, catching at most one object on the
 * way out. Fire starts the LaunchRope coroutine. The outward loop moves the tip by a
 * local-position lerp and checks a sphere around it each frame. The return loop lerps from
 * wherever the tip stopped back to its rest point. A caught object is parented to the tip so it
 * travels with it, and grabObj carries it from one loop to the next.
 */
using UnityEngine;
using System.Collections;

public class RopeLauncher : MonoBehaviour
{
	public RopeSettings ropeSets;
	public float fowardForce = 1f;
	public float upwardForce = 1f;
	public float retractSpeed = 1f;
	public float retractDelay = 0.3f;
	public float launchDist = 3f;
	public bool hideAfterLaunch;
	
	private GameObject grabObj;

	void Awake()
	{
		// Replaces any value set in the inspector with the RopeSettings on this same object.
		ropeSets = GetComponent<RopeSettings>();
	}
	
	public void Fire(GameObject target, float stunTime, UnitPlayer firing = null)
	{
		StartCoroutine(LaunchRope(target, stunTime, firing));
	}
	
	IEnumerator LaunchRope(GameObject target, float stunTime, UnitPlayer firing = null)
	{
		ropeSets.Enable();
		grabObj = null;
		// Kinematic, so physics does not fight the lerped position.
		ropeSets.ropeEnd.rigidbody.isKinematic = true;
		ropeSets.ropeEnd.transform.localPosition = Vector3.forward;
		
		float currentStep = 0;
		Vector3 startPos = ropeSets.ropeEnd.transform.localPosition;
		GameObject hitObj = null;
		
		//Fires the rope forward with a dynamic sphere overlap check
		//If it connects with a building or the target, it stops and retracts the line
		while (true)
		{
			// currentStep rises by twice deltaTime times retractSpeed, so with retractSpeed 1 the
			// tip reaches launchDist in about half a second.
			ropeSets.ropeEnd.transform.localPosition = Vector3.Lerp (startPos, Vector3.forward * launchDist, currentStep);
			
			//Overlap to check for a close enough target
			if (!grabObj)
			{
				Collider[] hits = Physics.OverlapSphere (ropeSets.ropeEnd.transform.position, 1);
				foreach (var hit in hits)
				{
					if (target == hit.gameObject)
					{
						hitObj = target;
						// Holds the target with a two-second stun while it is carried; the
						// stunTime passed to Fire is applied once the rope is back.
						target.GetComponent<UnitPlayer>().TakeDamage(0, target.transform, -1, false, 2f);
						target.rigidbody.isKinematic = true;
						hit.transform.parent = ropeSets.ropeEnd.transform;
						grabObj = hit.gameObject;
						AudioController.Play ("YetiUtilityHit", GlobalSettings.sfxVolume, 0, 0);
						break;
					}
					else if (hit.tag == "Building" && hit.gameObject.layer == LayerMask.NameToLayer ("rubble"))
					{
						hit.transform.parent = ropeSets.ropeEnd.transform;
						grabObj = hit.gameObject;
						break;
					}
			
					else if (hit.tag == "pickup" || hit.tag == "car" || hit.tag == "sRubble" || hit.tag == "fRubble")
					{
						hit.transform.parent = ropeSets.ropeEnd.transform;
						grabObj = hit.gameObject;
						break;
					}
				}
			}
			
			currentStep += Time.deltaTime * retractSpeed * 2;			
			// Stopping as soon as something is caught makes the return start from the catch point.
			if (currentStep >= 1 || grabObj)
			{
				break;
			}				
			yield return null;
		}
		
		startPos = ropeSets.ropeEnd.transform.localPosition;
		currentStep = 0;
		
		//Retracts the rope in to the body
		//If there's an object caught in the rope, add it to the player's held objects
		while (true)
		{
			ropeSets.ropeEnd.transform.localPosition = Vector3.Lerp (startPos, Vector3.forward, currentStep);
			currentStep += Time.deltaTime * retractSpeed;			
			if (currentStep >= 1)
			{
				if (grabObj)
				{
					grabObj.transform.parent = null;
					// An object tagged Player is only detached here, and its physics is restored
					// after the loop.
					if (grabObj.tag != "Player")
					{
						if (firing)
						{
							firing.GrabThis(grabObj);
						}
						else if (grabObj.rigidbody)
						{
							grabObj.rigidbody.isKinematic = false;
						}
					}
				}
				break;
			}			
			yield return null;
		}
		
		if (hitObj != null && hitObj == target)
		{
			target.GetComponent<UnitPlayer>().TakeDamage(0, target.transform, -1, false, stunTime);
			target.rigidbody.isKinematic = false;
		}
		
		if (hideAfterLaunch)
		{
			ropeSets.Disable();
		}
		
		//Reset transform
		ropeSets.ropeEnd.transform.localPosition = Vector3.forward;
		// Restores the rest pose so the next launch starts from the same place.
		ropeSets.ropeEnd.transform.localRotation = Quaternion.Euler(Vector3.zero);
	}
}
