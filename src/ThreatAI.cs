/*
 * Waits until the static destructCount rises above zero, then spawns one helicopter flock aimed at
 * the player with more health. Awake resets the count whenever this object loads. Start needs at
 * least two UnitPlayer objects and takes the first two found.
 */
using UnityEngine;
using System.Collections;

public class ThreatAI : MonoBehaviour 
{
	public static int destructCount;
	
	private GameObject heliCont;
	private UnitPlayer player1;
	private UnitPlayer player2;
	
	void Awake()
	{
		destructCount = 0;
	}
	
	// Use this for initialization
	void Start () 
	{
		heliCont = Resources.Load("HelicopterController") as GameObject;
		
		UnitPlayer[] players = FindObjectsOfType(typeof(UnitPlayer)) as UnitPlayer[];
		
		player1 = players[0];
		player2 = players[1];
		
		StartCoroutine(threatLevel());
	}
	
	UnitPlayer attackPlayer()
	{
		// When health is equal, a coin flip picks the player.
		if(player1.health == player2.health)
		{
			if(Random.value < 0.5)
			{
				return player1;
			}
			else
			{
				return player2;
			}
		}
		else if(player1.health > player2.health)
		{
			return player1;
		}
		else
		{
			return player2;
		}
	}
	
	IEnumerator threatLevel()
	{
		yield return StartCoroutine(firstWave());
		
		yield break;
	}
	
	IEnumerator firstWave()
	{
		while(true)
		{
			if(destructCount > 0)
			{		
				// The target is set on the prefab's component before Instantiate, so the spawned
				// copy starts with that target.
				helicopterController heliScript = heliCont.GetComponent<helicopterController>();
				heliScript.target = attackPlayer().gameObject.transform;
				
				Instantiate(heliCont);
				// Only one flock is spawned; the wave then ends.
				yield break;
			}
			
			yield return null;
		}
	}
}
