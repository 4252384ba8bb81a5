/*
 * Marks a point on the road and gives each arriving car its next target. Start fills dirs from
 * nextPoint1 and nextPoint2, or else by raycasting in four directions against this object's own
 * layer. A stop waypoint holds an entering car unless allowForward or allowBackward passes it
 * according to which side it is on along world z. TrafficLight releases held cars later through
 * moveCar.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour {
	public bool slow;
	public bool stop;
	public bool ignoreForward;
	public bool ignoreBack;
	public bool ignoreRight;
	public bool ignoreLeft;
	public bool allowForward;
	public bool allowBackward;
	public GameObject nextPoint1;
	public GameObject nextPoint2;
	private GameObject[] dirs;
	private int lastDir;
	private RaycastHit hit;
	public Car car;
	public int myId;
	private int layermask;
	/// <summary>
	/// Shared by all waypoints and never reset, so Awake hands out ids in creation order for the
	/// whole run.
	/// </summary>
	public static int currentIdToAssign = 0; //An id for each waypoint
	void Awake(){
		myId = currentIdToAssign; //Assign this waypoint the id.
		currentIdToAssign++; //Increase it so the next way point has a new unique id.
		layermask = 1 << this.gameObject.layer;
	}
	void Start () {
		if(nextPoint1 && nextPoint2){
			dirs= new GameObject[2]{nextPoint1,nextPoint2};
			lastDir =1;
		}
		else if(nextPoint1 && nextPoint2==null){
			dirs= new GameObject[1]{nextPoint1};

		}
		else{
			dirs= new GameObject[4];
			if(!ignoreForward){
				if(Physics.Raycast(new Ray(transform.position, transform.forward), out hit, 5000, this.layermask))
				{
					dirs[lastDir] = hit.collider.gameObject;
					lastDir++;
				}
			}
			if(!ignoreBack){
				if(Physics.Raycast(new Ray(transform.position, -transform.forward), out hit, 5000, this.layermask))
				{
					dirs[lastDir] = hit.collider.gameObject;
					lastDir++;
				}
			}
			if(!ignoreRight){
				if(Physics.Raycast(new Ray(transform.position, transform.right), out hit, 5000, this.layermask))
				{
					dirs[lastDir] = hit.collider.gameObject;
					lastDir++;
				}
			}
			if(!ignoreLeft){
				if(Physics.Raycast(new Ray(transform.position, -transform.right), out hit, 5000, this.layermask))
				{
					dirs[lastDir] = hit.collider.gameObject;
					lastDir++;
				}
			}
			// Before this, lastDir is the number of hits; afterwards it is the highest filled
			// index, which moveCar uses as its random bound. With three hits, lastDir ends at 2.
			lastDir--;
		}

	}

	void OnTriggerEnter (Collider col)
	{
		if(col.gameObject.tag =="car" && col.gameObject.GetComponent<Car>()){


			car = col.GetComponent<Car>();
			Vector3 dir = col.transform.position - gameObject.transform.position;
			if(stop){
				if(allowForward){
					if(dir.z>0.0f){
						moveCar();
					}
					else{
						car.stopNav();
					}
				}
				else if(allowBackward){
					if(dir.z<=0.0){
						moveCar();
					}
					else{
						car.stopNav();
					}
				}
				else{
					car.stopNav();
				}
			}
			else{
				moveCar();
			}
		}
	}


	public void moveCar(){
		GameObject nextPoint;
		if(lastDir>0){
					// Random.Range with ints excludes the maximum, hence lastDir+1; with lastDir = 1
					// this picks dirs[0] or dirs[1].
					nextPoint = dirs[Random.Range(0,lastDir+1)];
				}
		else if(nextPoint1){
			nextPoint = this.nextPoint1;
		}
		else{
			nextPoint = dirs[0];
		}
		if(car.agent && car.isStopped){

			car.resumeNav();
		}
		car.changeDirection(nextPoint.gameObject.transform);
		car.wayId = myId;
		// Clearing the reference keeps TrafficLight from releasing the same car again.
		car = null;
	}
}
