using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Each instance gets a unique sequential neighborID from a static counter in Awake and holds a
/// list of target transforms. getNextTarget returns one of these at random.
/// </summary>
public class neighborHood : MonoBehaviour {
	public static int neighborIdAssign = 0;
	public int neighborID;

	public neighborhoodManager nManager;
	public List<Transform> targets = new List<Transform>();

	void Awake()
	{
		neighborID = neighborIdAssign;
		neighborIdAssign++;
	}
	// Use this for initialization
	void Start () {
		nManager = FindObjectOfType(typeof(neighborhoodManager)) as neighborhoodManager;
	}
	
	public Transform getNextTarget()
	{
		// The integer Random.Range excludes its maximum, so any index from 0 to Count-1 can come
		// up; an empty list throws.
		return targets[Random.Range(0,targets.Count)];
	}
}
