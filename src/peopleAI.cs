using UnityEngine;
using System.Collections;

using Pathfinding;

/// <summary>
/// Moves a townsperson along A* paths to random targets in its neighbourhood, but only while it is
/// visible. A self-rescheduling tick every 0.3 seconds looks for players within 20 units. On a hit
/// it switches to PANIC: it screams, picks a different neighbourhood and runs there at speed 420.
/// Reaching the end of a path returns it to NORMAL at speed 150 and starts a new path.
/// </summary>
public class peopleAI: MonoBehaviour {

	private enum State
	{
		NORMAL,
		PANIC
	}

	public bool male;
	public bool female;

	private State currentState;
	public neighborHood hood;
	private neighborhoodManager nManager;

	private Vector3 targetPos;
	public float speed = 190f;
	Vector3 dir;

	private int playerMask;
	public Animator animator;
	
	public Seeker seeker;
	public Path path;
	//Set the waypoint distance, decrease for more precision
	public float nextWaypointDistance = 1f;

	
	private int currentWaypoint = 0;
	
	private AudioObject scream;

	public checkVisible visible;

	Vector3 previousPosition;

	float pinqFreq = 0.3f;

	float radarRad = 20f;

	// Use this for initialization
	public void Start () 
	{
		playerMask = 1 << LayerMask.NameToLayer("Player");

		if(nManager == null)
		{
		nManager = FindObjectOfType(typeof(neighborhoodManager)) as neighborhoodManager;
		}
		// Every path requested through StartPath comes back to OnPathComplete through this
		// callback.
		seeker.pathCallback += OnPathComplete;

		// With no neighbourhood assigned, the person starts out panicking, which is how a
		// neighbourhood gets chosen.
		if(hood == null)
		{
			currentState = State.PANIC;
			Panic();
		}
		else
		{
			getNewPath();
		}

		StartCoroutine(move());

		StartCoroutine(StartTick(pinqFreq));
	}

	// A person handed out again by the ObjectPool starts over as its first Start did.
	void OnEnable()
	{
		if(nManager != null)
		{
			seeker.pathCallback -= OnPathComplete;
			Start();
		}
	}

	void OnDisable()
	{
		StopAllCoroutines();

		// Resets panic state and speed, and clears hood, so the next Start begins by panicking
		// again.
		if(currentState == State.PANIC)
		{
			currentState = State.NORMAL;
			speed = 150;
			currentWaypoint = 0;
			hood = null;
		}
		
		if(scream)
		{
			Destroy(scream.gameObject);
		}
	}

	/// <summary>
	/// RadarScan starts a new tick every time, which makes this a repeating scan every freq
	/// seconds.
	/// </summary>
	IEnumerator StartTick(float freq)
	{
		yield return new WaitForSeconds(freq);
		
		RadarScan();
	}
	void RadarScan()
	{ 	
		// Scanning is skipped while the person is off screen or already panicking.
		if(visible.isVisible && currentState != State.PANIC)
		{
			Collider[] colliders = Physics.OverlapSphere(gameObject.transform.position,radarRad,playerMask);

		if(colliders.Length > 0)
			{
				currentState = State.PANIC;
				scream = AudioController.Play("PPLScream",GlobalSettings.sfxVolume,0,0);
				Panic();
			}
		}
		StartCoroutine(StartTick(pinqFreq));
	}

	void Panic()
	{
		neighborHood newHood = nManager.getNewHood();

		if(scream == null)
		{	
			scream = AudioController.Play("PPLScream",GlobalSettings.sfxVolume,0,0);
		}

		if(hood != null)
		{
			// When the same ID comes up, the random pick is repeated until a different
			// neighbourhood comes up; with only one neighbourhood the person stays in it.
			if(newHood.neighborID == hood.neighborID && nManager.nHoods.Length > 1)
			{
				Panic();
			}
			else
			{
				hood = newHood;
			}
		}
		else
		{
			hood = newHood;
		}
		// Clearing the path stops move from following the old route until the new path arrives.
		path = null;
		getNewPath();
		speed = 420;

		// Male models use an Animator flag, female models a legacy Animation clip.
		if(male)
		{
			animator.SetBool("Run",true);
		}
		else if(female)
		{
			gameObject.animation.Play("run_w");
		}
	}

	void getNewPath()
	{
		if(hood == null)
		{
			Panic();
		}
		else
		{
			targetPos = hood.getNextTarget().position;
			seeker.StartPath (gameObject.transform.position,targetPos);
		}
	}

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
	/// <summary>
	/// Turns toward the displacement since the last call; a zero displacement is skipped because
	/// LookRotation needs a nonzero direction.
	/// </summary>
	private void SmoothLookAt()
	{
		Vector3 relativePos = transform.position - previousPosition;
		
		previousPosition = transform.position;
	
		relativePos = relativePos.normalized;

		if(relativePos != Vector3.zero)
		{
			var rotation = Quaternion.LookRotation(relativePos);
			gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, rotation, Time.deltaTime * 4.5f); 
		}
	}

	IEnumerator move()
	{
		while(true)
		{
			if(visible.isVisible)
			{
				if(path != null)
				{
					
					if(currentWaypoint >= path.vectorPath.Count)
					{
						if(currentState == State.PANIC)
						{
							currentState = State.NORMAL;
							speed = 150;
							
							if(male)
							{
								animator.SetBool("Run",false);
							}
							else if(female)
							{
								gameObject.animation.Play("walk_w");
							}
						}
						path = null;

						getNewPath();
					}
					else
					{
						dir = (path.vectorPath[currentWaypoint] - gameObject.transform.position).normalized;
						// The length scales with deltaTime: at speed 150 and 60 fps, the velocity
						// is 2.5 units per second.
						dir  *= speed * Time.deltaTime;

						rigidbody.velocity = dir;

						if(Vector3.Distance(gameObject.transform.position,path.vectorPath[currentWaypoint]) < nextWaypointDistance)
						{
							currentWaypoint ++;
						}

						this.SmoothLookAt();
					}
				}

				// A small upward force is applied while the person is below y = 0.
				if(transform.position.y < 0)
				{
					rigidbody.AddForce(new Vector3(0,2,0));
				}
			}
			// The loop runs once per frame.
			yield return new WaitForEndOfFrame();
		}
	}
}
