/*
 * Switches two groups of eight stop waypoints every 14 seconds, so perpendicular and parallel
 * traffic take turns. Whenever one group has stop set, the other has it cleared. A car already
 * held in a cleared waypoint is sent on at once with moveCar, because a waypoint otherwise hands
 * out a direction only when a car enters its trigger. The change flag alternates on each pass, and
 * the first pass after Start opens the perpendicular lanes.
 */
using UnityEngine;
using System.Collections;

public class TrafficLight : MonoBehaviour {
	private int lightTime = 14;
	public GameObject perpLane1;
	public GameObject perpLane2;
	public GameObject perpLane3;
	public GameObject perpLane4;
	public GameObject perpLane5;
	public GameObject perpLane6;
	public GameObject perpLane7;
	public GameObject perpLane8;
	public GameObject paraLane1;
	public GameObject paraLane2;
	public GameObject paraLane3;
	public GameObject paraLane4;
	public GameObject paraLane5;
	public GameObject paraLane6;
	public GameObject paraLane7;
	public GameObject paraLane8;
	private Waypoint perpLaneS1;
	private Waypoint perpLaneS2;
	private Waypoint perpLaneS3;
	private Waypoint perpLaneS4;
	private Waypoint perpLaneS5;
	private Waypoint perpLaneS6;
	private Waypoint perpLaneS7;
	private Waypoint perpLaneS8;
	private Waypoint paraLaneS1;
	private Waypoint paraLaneS2;
	private Waypoint paraLaneS3;
	private Waypoint paraLaneS4;
	private Waypoint paraLaneS5;
	private Waypoint paraLaneS6;
	private Waypoint paraLaneS7;
	private Waypoint paraLaneS8;
	/// <summary>
	/// Starts false, so the else branch runs first; each branch flips it for the next pass.
	/// </summary>
	private bool change;
	void Start () {
		// Every lane field needs an object with a Waypoint; the coroutine then sets stop on all
		// sixteen with no null checks.
		perpLaneS1= perpLane1.GetComponent<Waypoint>();
		perpLaneS2= perpLane2.GetComponent<Waypoint>();
		perpLaneS3= perpLane3.GetComponent<Waypoint>();
		perpLaneS4= perpLane4.GetComponent<Waypoint>();
		perpLaneS5= perpLane5.GetComponent<Waypoint>();
		perpLaneS6= perpLane6.GetComponent<Waypoint>();
		perpLaneS7= perpLane7.GetComponent<Waypoint>();
		perpLaneS8= perpLane8.GetComponent<Waypoint>();
		paraLaneS1= paraLane1.GetComponent<Waypoint>();
		paraLaneS2= paraLane2.GetComponent<Waypoint>();
		paraLaneS3= paraLane3.GetComponent<Waypoint>();
		paraLaneS4= paraLane4.GetComponent<Waypoint>();
		paraLaneS5= paraLane5.GetComponent<Waypoint>();
		paraLaneS6= paraLane6.GetComponent<Waypoint>();
		paraLaneS7= paraLane7.GetComponent<Waypoint>();
		paraLaneS8= paraLane8.GetComponent<Waypoint>();

		StartCoroutine(changeLight());
	}
	
	IEnumerator changeLight(){
		while(true){
			// Parallel turn: close every perpendicular lane, then open each parallel lane and
			// release the car it holds.
			if(change){
				perpLaneS1.stop=true;
				perpLaneS2.stop=true;
				perpLaneS3.stop=true;
				perpLaneS4.stop=true;
				perpLaneS5.stop=true;
				perpLaneS6.stop=true;
				perpLaneS7.stop=true;
				perpLaneS8.stop=true;
				// Clearing stop lets later arrivals go straight through OnTriggerEnter; the
				// moveCar below handles a car that is already waiting.
				paraLaneS1.stop=false;
				// car is non-null only for a car this waypoint stopped; moveCar clears it, so each
				// held car is released once.
				if(paraLaneS1.car){
					paraLaneS1.moveCar();
				}
				paraLaneS2.stop=false;
				if(paraLaneS2.car){
					paraLaneS2.moveCar();
				}
				paraLaneS3.stop=false;
				if(paraLaneS3.car){
					paraLaneS3.moveCar();
				}
				paraLaneS4.stop=false;
				if(paraLaneS4.car){
					paraLaneS4.moveCar();
				}
				paraLaneS5.stop=false;
				if(paraLaneS5.car){
					paraLaneS5.moveCar();
				}
				paraLaneS6.stop=false;
				if(paraLaneS6.car){
					paraLaneS6.moveCar();
				}
				paraLaneS7.stop=false;
				if(paraLaneS7.car){
					paraLaneS7.moveCar();
				}
				paraLaneS8.stop=false;
				if(paraLaneS8.car){
					paraLaneS8.moveCar();
				}
				change = false;
			}
			else{
				perpLaneS1.stop=false;
				if(perpLaneS1.car){
					perpLaneS1.moveCar();
				}
				perpLaneS2.stop=false;
				if(perpLaneS2.car){
					perpLaneS2.moveCar();
				}
				perpLaneS3.stop=false;
				if(perpLaneS3.car){
					perpLaneS3.moveCar();
				}
				perpLaneS4.stop=false;
				if(perpLaneS4.car){
					perpLaneS4.moveCar();
				}
				perpLaneS5.stop=false;
				if(perpLaneS5.car){
					perpLaneS5.moveCar();
				}
				perpLaneS6.stop=false;
				if(perpLaneS6.car){
					perpLaneS6.moveCar();
				}
				perpLaneS7.stop=false;
				if(perpLaneS7.car){
					perpLaneS7.moveCar();
				}
				perpLaneS8.stop=false;
				if(perpLaneS8.car){
					perpLaneS8.moveCar();
				}
				paraLaneS1.stop=true;
				paraLaneS2.stop=true;
				paraLaneS3.stop=true;
				paraLaneS4.stop=true;
				paraLaneS5.stop=true;
				paraLaneS6.stop=true;
				paraLaneS7.stop=true;
				paraLaneS8.stop=true;
				change = true;
			}
			// lightTime is an int, so each phase is whole seconds: 14 per phase, 28 for a full
			// cycle.
			yield return new WaitForSeconds(lightTime);
		}
	}
	
}
