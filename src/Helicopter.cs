/*
 * Drives one member of a helicopter flock. heliState loops forever: fly steers toward the
 * controller's target with flocking forces until it is within 70 units, then shoot stops the
 * helicopter and fires a bullet every 1.5 seconds until the target gets 70 or more units away. The
 * helicopterController that spawned it supplies the target, the flock centre and velocity, and the
 * speed limits. LateUpdate keeps the helicopter turned toward the target. Any collision ends the
 * AI, and hitting ground, building or rubble adds a Bomb component.
 */
using UnityEngine;
using System.Collections;

using Pathfinding;

public class Helicopter : MonoBehaviour {
	
	public GameObject bullet;
	public Transform gunPos;

	private GameObject smokeTrail;
	private GameObject explosion;
	private AudioObject ambiSfx;

	bool hasSmoke = false;
	internal helicopterController controller;

	float targetDistance;

	public int heliLayer;
	public int playerLayer;

	private Transform moveTarget;
	private Transform shootTarget;

	public GameObject heliModel;

	Vector3 lookPos;

	//A* Pathfinding
	public Seeker seeker;
	public Path path;
	private int currentWaypoint = 0;
	public float nextWaypointDistance = 1f;

	// Use this for initialization
	void Start () {
		// These are bit masks, not layer indices, which is the form Physics.OverlapSphere takes.
		heliLayer = 1 << LayerMask.NameToLayer("helicopter");
		playerLayer = 1 << LayerMask.NameToLayer("Player");


		smokeTrail = Resources.Load("Smoke Trail") as GameObject;
		explosion = Resources.Load("Explode") as GameObject;

		// A random start time keeps the rotor animations of one flock out of step.
		heliModel.animation["Take 001"].time = Random.Range(0f, heliModel.animation["Take 001"].length);
		heliModel.animation.Play("Take 001");
		
		StartCoroutine(heliState());
	}

	/// <summary>
	/// A failed path request simply asks for a new path.
	/// </summary>
	public void OnPathComplete (Path p) {
		if (!p.error) {
			path = p;
			//Reset the waypoint counter
			currentWaypoint = 0;
		}
		else
		{
			getNewPath();
		}
	}

	void getNewPath()
	{
		seeker.pathCallback += OnPathComplete;

		seeker.StartPath(this.gameObject.transform.position, controller.target.position, OnPathComplete);
	}

	// Update is called once per frame
	void Update () {
		// Restarts the shared "HeliAmbi" loop whenever no instance of it is playing.
		if(!AudioController.IsPlaying("HeliAmbi"))
		{
			AudioController.Play("HeliAmbi",1f,0,0);
		}
	}

	void LateUpdate()
	{
		if(controller.target)
		{
		    lookPos = controller.target.position;
		    // Aims at a point 10 units above the target; the slerp by deltaTime * 6 turns the
		    // helicopter gradually instead of snapping.
		    lookPos.y += 10;
		    Quaternion rotation = Quaternion.LookRotation(lookPos - gameObject.transform.position);
		    gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, rotation, Time.deltaTime * 6); 
		}
	}


	IEnumerator StartTick(float freq)
	{
		yield return new WaitForSeconds(freq);
		
		RadarScan();
	}
	void RadarScan()
	{
		Collider[] colliders = Physics.OverlapSphere(gameObject.transform.position,5.0f,heliLayer);
		
		colliders = Physics.OverlapSphere(gameObject.transform.position,20.0f,playerLayer);
		
		if(colliders.Length > 0)
		{
			StopCoroutine("StartTick");
			StopCoroutine("fly");
		}
	}

	IEnumerator fly()
	{
		while(true)
		{
			targetDistance = Vector3.Distance(gameObject.transform.position, controller.target.transform.position);

			// Returning here ends fly, so heliState moves on to shoot.
			if(targetDistance > 70)
			{
			    if(controller)
			    {
				    rigidbody.velocity += steer() * Time.deltaTime;

				    // Keeps speed within [minVelocity, maxVelocity]. With 10 and 20, a speed of 25
				    // drops to 20; a zero velocity stays zero because its normalized form is zero.
				    float speed = rigidbody.velocity.magnitude;
				    if(speed > controller.maxVelocity)
				    {
					    rigidbody.velocity = rigidbody.velocity.normalized * controller.maxVelocity;
				    }
				    else if(speed < controller.minVelocity)
				    {
					    rigidbody.velocity = rigidbody.velocity.normalized * controller.minVelocity;
				    }
			    }

				// Steering is applied only every 0.3 to 0.5 seconds.
				float waitTime = Random.Range(0.3f,0.5f);

				yield return new WaitForSeconds(waitTime);
			}
			else
			{
				yield break;
			}
		}
	}
	
	IEnumerator shoot()
	{
		// The helicopter hovers in place while firing.
		rigidbody.velocity *= 0;


		while(true)
		{
			targetDistance = Vector3.Distance(gameObject.transform.position, controller.target.transform.position);

			if(targetDistance < 70)
			{
				// The bullet takes the helicopter's rotation, and bullets move along their local
				// forward axis.
				Instantiate(this.bullet, gunPos.position,gameObject.transform.rotation);

				AudioController.Play("HeliAttack",1f,0,0);

				yield return new WaitForSeconds(1.5f);
			}
			else
			{
				yield break;
			}
		}
	}

	IEnumerator heliState()
	{
		while (true) {
				
			yield return StartCoroutine(fly());
			yield return StartCoroutine(shoot());
			
			// Makes each cycle wait at least one frame; at a distance of exactly 70, both phases
			// end at once.
			yield return null;
		}


	}


	/// <summary>
	/// Sums four pulls: toward the flock centre, toward the flock velocity, toward the target
	/// (weighted twice) and a random nudge.
	/// </summary>
	private Vector3 steer() {
		// Randomness
		Vector3 randomize = Random.insideUnitSphere;
		randomize.Normalize();
		// The nudge points any way, and after normalizing its length is controller.randomness.
		randomize *= controller.randomness;

		// Go towards flock center
		Vector3 flockCentering = controller.flockCenter - transform.localPosition;
		
		// Go towards flock's average speed
		Vector3 speedMatching = controller.flockVelocity - this.rigidbody.velocity;
		
		// Go towards player
		Vector3 follow = controller.target.localPosition - transform.localPosition;
		return flockCentering + speedMatching + (follow * 2) + randomize;
	}
	
	
	void OnCollisionEnter(Collision col) {
		// Any collision stops flying and shooting for good. Only the first collision adds gravity,
		// drag and a smoke trail parented to the helicopter.
		StopAllCoroutines();
		
		if(!hasSmoke)
		{
			rigidbody.angularDrag = 2;
			gameObject.rigidbody.useGravity = true;
			
			smokeTrail = Instantiate(smokeTrail, gameObject.transform.position, Quaternion.identity) as GameObject;
			smokeTrail.transform.parent = gameObject.transform;
			
			hasSmoke = true;
		}
		  
		// Only these layers set off the explosion; other contacts leave the helicopter falling
		// with smoke.
		if(col.gameObject.layer == LayerMask.NameToLayer("ground") ||
		   col.gameObject.layer == LayerMask.NameToLayer("Building") ||
		   col.gameObject.layer == LayerMask.NameToLayer("rubble"))
		{
			explode();
		}
	}
	
	void explode()
	{
		AudioController.Stop("HeliAmbi");

		// Emission stops and the trail is detached, so the smoke already released stays in the
		// scene.
		smokeTrail.particleEmitter.emit = false;
		smokeTrail.transform.parent = null;
		
		gameObject.AddComponent ("Bomb");
	}
}
