/*
 * The first trigger hit swaps the snowy model for the green one and spawns falling snow 4.5 units
 * up. Later hits replay the green tree's animation if it is not already playing.
 */
using UnityEngine;

public class Tree : MonoBehaviour {
	public GameObject snowTree;
	public GameObject greenTree;
	public GameObject snowFallOff;
	private bool hasSnow=true;
	void OnTriggerEnter (Collider col)
	{
		if(hasSnow){
			Vector3 snowPos = new Vector3(transform.position.x, transform.position.y+4.5f, transform.position.z);
			hasSnow = false;
			snowTree.SetActive(false);
			Instantiate(snowFallOff,snowPos,Quaternion.LookRotation(Vector3.up));
			greenTree.SetActive(true);
			}
		else if(!greenTree.animation.isPlaying){
			greenTree.animation.Play();
		}
	}
}
