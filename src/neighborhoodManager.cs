using UnityEngine;

/// <summary>
/// Collects every neighborHood in Start and hands out a random one on request.
/// </summary>
public class neighborhoodManager : MonoBehaviour {

	internal neighborHood[] nHoods;

	void Start()
	{
		nHoods = FindObjectsOfType(typeof(neighborHood)) as neighborHood[];

	}
	public neighborHood getNewHood()
	{
		return nHoods[Random.Range(0,nHoods.Length)];
	}
}
