/*
 * Plays the object's particle system once and, after its duration, passes the object to
 * ObjectPool.instance.PoolObject.
 */
using UnityEngine;
using System.Collections;




public class EffectPool : MonoBehaviour {

	void Start () {
		gameObject.particleSystem.Play();
		StartCoroutine(WaitForCompletion());
	}

	public void ResetEffect(){
		ObjectPool.instance.PoolObject(gameObject);
	}

	public IEnumerator WaitForCompletion()
	{
		yield return new WaitForSeconds(gameObject.particleSystem.duration);

		ResetEffect();
	}
}
