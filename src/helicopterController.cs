/*
 * Spawns flockSize helicopters under this object and gives each a reference back to it. Each frame
 * it averages their local positions and velocities into flockCenter and flockVelocity, which
 * Helicopter.steer reads. It destroys itself once no helicopters remain.
 */
using UnityEngine;
using System.Collections.Generic;


public class helicopterController : MonoBehaviour {
	public Helicopter prefab;
	public Transform target;
	internal Vector3 flockCenter;
	internal Vector3 flockVelocity;
	
	public Transform spawn1;
	public Transform spawn2;
	public float minVelocity = 10;
	public float maxVelocity = 20;
	public float randomness = 1;
	public int flockSize = 6;

	private List<Helicopter> copters = new List<Helicopter>();
	
	void Start() {
		
		UnitPlayer player = FindObjectOfType(typeof(UnitPlayer)) as UnitPlayer;
		Vector3 currentSpawn;

		// Picks whichever spawn point is farther from the first UnitPlayer found.
		if(Vector3.Distance(player.gameObject.transform.position,spawn1.position) >
			Vector3.Distance(player.gameObject.transform.position,spawn2.position))
		{
			currentSpawn = spawn1.position;
		}
		else
		{
			currentSpawn = spawn2.position;
		}

		for(int i = 0; i < flockSize; i++) {
			Helicopter boid = Instantiate (prefab, currentSpawn, transform.rotation)  as Helicopter;
			
			boid.transform.parent = transform;
			// This places each helicopter at a random spot in the collider's box around the chosen
			// spawn, centred on x and z by subtracting extents. The integer overload Random.Range(63,70)
			// gives heights 63 to 69 above the spawn before extents.y is subtracted.
			boid.transform.localPosition = transform.InverseTransformPoint(currentSpawn) + new Vector3(Random.value * collider.bounds.size.x, Random.Range(63,70), Random.value * collider.bounds.size.z) - collider.bounds.extents;

			boid.controller = this;
			copters.Add(boid);
		}
	}
	
	void Update() {
		
		Vector3 center = Vector3.zero;
		Vector3 velocity = Vector3.zero;
		
		if(copters.Count > 0)
		{		

		for(int i = 0; i < copters.Count; i++) {
			// A destroyed Helicopter compares as false, so its entry is removed.
			if(copters[i]) {
				center += copters[i].transform.localPosition;
					if (center.y < 63)
						center.y = 63;
				velocity += copters[i].rigidbody.velocity;
			}
			else {
				copters.RemoveAt(i--);
			}
		}
		}
		else
		{
			Destroy(this.gameObject);
		}
		
		// The sums are divided by the number of helicopters still alive.
		flockCenter = center / copters.Count;
		flockVelocity = velocity / copters.Count;
	}
}
