/*
 * Sits on a building's pillar; broken turns true when the pillar's joint breaks.
 */
using UnityEngine;

public class checkBrokenJoint : MonoBehaviour {
	public bool broken;

	void OnJointBreak() {
		broken = true;
	}
}
