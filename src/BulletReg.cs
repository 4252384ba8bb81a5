/*
 * Projectile that moves forward each frame while the game runs and it is live. Its collider is off
 * at start and enabled once colDelay runs out. When its life expires or it hits something,
 * removeBullet spawns effects, strips the collider and rigidbody, and waits for child particles to
 * die before destroying the object. A player hit while live takes damage.
 */
using UnityEngine;
using System.Collections;


[RequireComponent (typeof (AudioSource))]
public class BulletReg : MonoBehaviour {
  public GameObject xplosion;
  public GameObject xplosionSfx;
  public float moveSpeed = 1000f;
  public float bulletLife = 10;
  public float damage = 1;
  public float speedMod = 1;
  Vector3 currentVelocity;
  /// <summary>
  /// Starts at 0, so the collider disabled in Start is re-enabled on the first Update.
  /// </summary>
  float colDelay = 0;

  bool live;
	int playerMask = 0;
  int playerLayer = 0;

  void Start() {
	playerLayer = LayerMask.NameToLayer("Player");
	playerMask = (1 << LayerMask.NameToLayer("Player"));
    live = true;
    // speedMod is applied once here: 1000 with a mod of 1.5 gives 1500.
    moveSpeed = moveSpeed * speedMod;
    Collider col = GetComponent<Collider>();
    if(col) {
      col.enabled = false;
    }
  }

  void Update () {
    colDelay = colDelay - Time.deltaTime;
    if(colDelay <= 0) {
      Collider col = GetComponent<Collider>();
      if(col) {
        col.enabled = true;
      }
    }
    if(!GameLogic.gamePaused && !GameLogic.gameOver && live) {
      currentVelocity = Vector3.forward * moveSpeed * Time.deltaTime;
      // Rockets get a relative acceleration force; others move in local space by a tenth of the
      // step, e.g. speed 1000 at 0.02 s is a 20-unit vector and a 2-unit move.
      if (tag == "Rocket"){
        rigidbody.AddRelativeForce(currentVelocity, ForceMode.Acceleration);
      }
      else {
        transform.Translate (currentVelocity * 0.1f);
      }
      bulletLife = bulletLife - Time.deltaTime;
		} else if (rigidbody){
			rigidbody.velocity = Vector3.zero;
		}
    if(bulletLife <= 0 && live){
      live = false;
      StartCoroutine(removeBullet());
    }
  }

  public IEnumerator removeBullet() {
    if(xplosion) {
      Instantiate(xplosion, transform.position, transform.rotation);
    }
    if(xplosionSfx) {
      Instantiate(xplosionSfx, transform.position, transform.rotation);
    }
		DestroyObject (GetComponent<Collider>());
    DestroyObject (GetComponent<Rigidbody>());
		GetComponentInChildren<ParticleEmitter> ().emit = false;
		// Waits frame by frame until the child emitter has no particles left.
		while(true) {
	    if(GetComponentInChildren<ParticleEmitter>().particleCount < 1) {
	      break;
	    }
		yield return true;
	}

    Destroy(gameObject);
  }
	/// <summary>
	/// Removal starts on every collision, but damage applies only while still live, so only the
	/// first qualifying hit counts.
	/// </summary>
	void OnCollisionEnter (Collision col) {
    StartCoroutine(removeBullet());
	  if (col.gameObject.layer == playerLayer
    && live
    && col.gameObject.tag == "Player") {
  		UnitPlayer player = col.gameObject.GetComponent<UnitPlayer> ();
  		if (player) {
        player.TakeDamage(damage ,transform, 1, false);
  		}
	  }
    live = false;
	}
}
