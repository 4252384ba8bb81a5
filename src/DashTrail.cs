/*
 * Hides the assigned trail object as soon as the component starts.
 */
using UnityEngine;

public class DashTrail : MonoBehaviour {
	public GameObject trail;
	
	// Use this for initialization
	void Start () {
		trail.SetActive(false);
	}
}
