/*
 * Makes a house collapse when it is struck, either by a hard enough hit or by a direct swap call.
 * It then hides its intact parts, plays a crumble animation that matches the hit direction, shows
 * the corpse, drops debris and releases people. Afterwards it removes its own collider and
 * component, so the collapse happens once.
 */
using UnityEngine;
using System.Collections;

public class House : Building {
	public GameObject house;
	public GameObject crumble;
	public GameObject chimney;
	public GameObject debris;
	private GameObject chimSmoke;
	
	private IEnumerator Start() {
		// Integer Random.Range excludes the maximum, giving 1 or 2 people and a 1-in-4 chance of
		// chimney fire.
		numPeople = Random.Range(1, 3);
		if(Random.Range(1, 5) == 1) {
			chimSmoke = Resources.Load("ChimneyFire") as GameObject;
			chimSmoke = Instantiate(chimSmoke, chimney.transform.position, chimney.transform.rotation) as GameObject;
		}
		int texNum = Random.Range(1, 5);
		// Waits until the end of the first frame before hiding the crumble and corpse pieces.
		yield return new WaitForEndOfFrame();
		crumble.SetActive(false);
		corpse.SetActive(false);
	}
	
	private void OnCollisionEnter(Collision col) {
    	if(col.rigidbody) {
    		// Only rigidbodies moving faster than 2 units per second topple the house.
    		if(col.rigidbody.velocity.magnitude > 2) {
				swap(col);
			}
		}
	}
	
	public override void swap(Collision col = null) {
		Destroy(house);
		Destroy(chimney);
		if(chimSmoke) {
			chimSmoke.particleSystem.enableEmission = false;
		}
		
        crumble.SetActive(true);
        Destroy(this.collider);
        
       	// The first contact normal picks the animation, tested in order: a downward y beats any x
       	// or z part, then x is checked, then z. Each direction has two variants, chosen with equal
       	// odds.
       	if(col != null) {
			if(col.contacts[0].normal.y < 0) {
				if(Random.Range(1,3) == 1) {
					crumble.animation.Play("top1");
				} else {
					crumble.animation.Play("top2");
				}
			} else if(col.contacts[0].normal.x > 0) {
				if(Random.Range(1,3) == 1) {
					crumble.animation.Play("left1");
				} else {
					crumble.animation.Play("left2");
				}
			} else if(col.contacts[0].normal.x < 0) {
				if(Random.Range(1,3) == 1) {
					crumble.animation.Play("right1");
				} else {
					crumble.animation.Play("right2");
				}
			} else if(col.contacts[0].normal.z < 0) {
				if(Random.Range(1,3) == 1) {
					crumble.animation.Play("forward1");
				} else {
					crumble.animation.Play("forward2");
				}
			} else if(col.contacts[0].normal.z > 0) {
				if(Random.Range(1,3) == 1) {
					crumble.animation.Play("back1");
				} else {
					crumble.animation.Play("back2");
				}
			}
		} else {
			if(Random.Range(1,3) == 1) {
				crumble.animation.Play("top1");
			} else {
				crumble.animation.Play("top2");
			}
		}
        
        corpse.SetActive(true);
       	Instantiate(debris, transform.position, Quaternion.Euler(-90,0,0));
       	spawnPeople();
       	crumble.AddComponent<destroyRanMesh>();
       	Destroy(this);
	}
}
