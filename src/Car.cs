/*
 * Drives a car along road waypoints with a NavMeshAgent, adjusting its speed in a coroutine that
 * runs once per frame. A ray from the nose probe finds a car ahead: within 15 units this car
 * stops, and farther away it follows a little slower than that car. With a clear road the car
 * either slows for a stop waypoint or speeds up to top speed. Waypoint calls changeDirection,
 * stopNav and resumeNav as the car passes through it.
 */
using UnityEngine;
using System.Collections;

public class Car : MonoBehaviour {
	public bool isStopped;
	public Transform nose_probe;
	public Transform waypoint;
	private Waypoint wayScript;
	public int wayId;
	private RaycastHit hit;
	public NavMeshAgent agent;
	private int layermask;
	private float desiredSpeed;
	private float topSpeed = 10.0f;
	private bool follow;
	// Use this for initialization
	void Start () {
		agent = GetComponent<NavMeshAgent>();
		agent.destination = waypoint.transform.position;
		wayScript = waypoint.GetComponent<Waypoint>();
		desiredSpeed = topSpeed;
		// Mask for the "car" layer only, so the nose ray sees nothing but other cars.
		layermask = 1 << LayerMask.NameToLayer("car");
		StartCoroutine(drive());
	}
	public void changeDirection(Transform nextPoint)
	{
		this.waypoint = nextPoint;
		wayScript = waypoint.GetComponent<Waypoint>();
		agent.SetDestination(this.waypoint.position);
	}
	
	void OnCollisionEnter(Collision col)
	{
		if(col.gameObject.tag=="car"){
			stopNav();
		}
	}
	
	/// <summary>
	/// Adds 0.05 per call and clamps at topSpeed; going from 0 to 10 takes 200 frames.
	/// </summary>
	void accel()
	{
		desiredSpeed = topSpeed;
		if(agent.speed != desiredSpeed){
			agent.speed = agent.speed+0.05f;
		}

		if(agent.speed > desiredSpeed){
			agent.speed = desiredSpeed;
		}
	}

	/// <summary>
	/// The target steps down by distance only when no car is ahead: 9 units gives 6.5, 4 gives 1.5,
	/// 2 gives 0.5. Outside 1 to 10 units the old target stays. Speed then drops 0.05 per call but
	/// never below the target.
	/// </summary>
	void slow()
	{
		
		if(wayScript.stop && !follow){
			
			float distanceFromStop = Vector3.Distance(this.gameObject.transform.position, waypoint.position);
			if(distanceFromStop <=10.0f && distanceFromStop >8.0){
				desiredSpeed = 6.5f;
			}
			else if(distanceFromStop <=8.0f && distanceFromStop > 5.0){
				desiredSpeed = 4.0f;
			}
			else if(distanceFromStop <=5.0f && distanceFromStop >3.0){
				desiredSpeed = 1.5f;
			}
			else if(distanceFromStop <=3.0f && distanceFromStop > 1.0){
				desiredSpeed = 0.5f;
			}
		}

		if(agent.speed != desiredSpeed){
			agent.speed = agent.speed-0.05f;
		}

		if(agent.speed < desiredSpeed){
			agent.speed = desiredSpeed;
		}


	}

	public void stopNav(){
		if(agent){
			agent.Stop(true);
			isStopped = true;
		}
	}
	public void resumeNav(){
		if(agent){
			agent.Resume();
			isStopped = false;
		}
	}

	IEnumerator drive(){
		
		while(true){
			if (Physics.Raycast (new Ray(nose_probe.position, nose_probe.forward), out hit, 30.0f, this.layermask))
		    {
				follow = true;
				float distanceFromCar = Vector3.Distance(this.gameObject.transform.position, hit.collider.gameObject.transform.position);
				if(distanceFromCar <15){
					stopNav();
				}
				else{
					if(isStopped){
						resumeNav();
					}
					// Target is the leader's agent speed minus 2, floored at zero; a leader at 5
					// gives 3.
					desiredSpeed = hit.collider.gameObject.GetComponent<NavMeshAgent>().speed-2;
					if(desiredSpeed < 0.0f){
						desiredSpeed=0.0f;
					}
					slow();
				}
		    }
			else{
				if(isStopped){
					resumeNav();
				}
				follow = false;
				if(wayScript.stop){
					slow();
				}
				else{
					accel();
				}
			}

			yield return new WaitForEndOfFrame();
		}
	}
}
