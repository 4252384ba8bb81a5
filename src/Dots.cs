/*
 * Applies timed burning and slowing to the UnitPlayer on the same object. Each effect runs as a
 * coroutine that shows particles while active and sets a public flag that other code can read.
 */
using UnityEngine;
using System.Collections;

public class Dots : MonoBehaviour {
	public GameObject fireParticles;
	public GameObject radParticles;
	public bool radActive;
	public bool fireActive;
	private UnitPlayer player;

	void OnEnable() {
		player = GetComponent<UnitPlayer>();
	}
	
    public void AddFireDot(float damage, float duration) {
    	StartCoroutine(FireDot(damage, duration));
	    ParticleEmitter[] particles = fireParticles.GetComponentsInChildren<ParticleEmitter>();
	    foreach(ParticleEmitter p in particles) {
	    	p.emit = true;
		}
	}
	
	/// <summary>
	/// Damage is per second, scaled by frame time, so damage 10 over 3 seconds deals about 30. Each
	/// call runs its own coroutine, and the first one to end stops the emitters.
	/// </summary>
	public IEnumerator FireDot(float damage, float dur) {
		float currentTime = 0;
		while (true) {
			currentTime += Time.deltaTime;
			fireActive = true;
			GetComponent<UnitPlayer>().TakeDamage(damage * Time.deltaTime, transform, -1);
			
			if(currentTime >= dur) {
				ParticleEmitter[] emiters = fireParticles.GetComponentsInChildren<ParticleEmitter>();
				foreach(ParticleEmitter p in emiters) {
					p.emit = false;
				}
				fireActive = false;
				break;
			}
			yield return null;
		}
	}
	
	public void AddRadDot(float slowAmount, float duration) {
		StartCoroutine(RadDot(slowAmount, duration));
		radParticles.SetActive(true);
	}
	
	/// <summary>
	/// Speed is divided once, so a slow of 2 halves it. On expiry, speed is reset from stats, using
	/// column 4 when carrying an hThrow object and column 3 otherwise, and jumping is allowed
	/// again.
	/// </summary>
	public IEnumerator RadDot(float slow, float dur) {
		float currentTime = 0;
		player.currentBaseMove /= slow;
		while (true) {
			player.canJump = false;
			currentTime += Time.deltaTime;
			radActive = true;
			
			if(currentTime >= dur) {
				if(player.carrying1 && player.carrying1.tag == "hThrow") {
					player.currentBaseMove = player.stats[0,4];
				} else {
					player.currentBaseMove = player.stats[0,3];
				}
				player.canJump = true;
				radParticles.SetActive(false);
				radActive = false;
				break;
			}
			yield return null;
		}
	}
}
