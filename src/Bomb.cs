/*
 * Explosive projectile. The first collision starts blowUp, which waits a physics step and plays a
 * sound picked by the bomb's own tag. It then swaps buildings in range for their wrecks, waits
 * another physics step, spawns the explosion effect, shakes the camera and pushes every rigidbody
 * on the rubble and player layers within radius. Players hit take damage, and other pushed bodies
 * get a destroyRbody component. The bomb then destroys itself; until then FixedUpdate keeps it
 * pointing along its velocity.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (AudioSource))]
public class Bomb : MonoBehaviour {
  public float power = 780f;
  public float radius = 12.75f;
  public float damage = 10;
  public bool ragdoll = true;


  public GameObject explode;
  public GameObject boom;

  public GameObject dust;
  public GameObject fDust;

  /// <summary>
  /// Bit masks built in Awake by shifting 1 by the layer index; playerLayer keeps the raw index for
  /// comparing against gameObject.layer.
  /// </summary>
  int buildMask = 0;
  int playerMask = 0;
  int playerLayer = 0;
  int rubbleMask = 0;
  CameraShake CS;
  /// <summary>
  /// Set on the first collision so later contacts cannot start a second blowUp.
  /// </summary>
  bool hasExploded = false;

  /// <summary>
  /// blowUp reads radius, damage and ragdoll only when it runs, so this must be called before the
  /// bomb first collides to take effect.
  /// </summary>
  public void SetBomb(float rad, float dmg, bool ragD) {
    radius = rad;
    damage = dmg;
    ragdoll = ragD;
  }

	void Awake() {
		boom = Resources.Load("Explode") as GameObject;
		dust = Resources.Load("Throwables/Particles/Dust") as GameObject;
		fDust = Resources.Load("Throwables/Particles/fDust") as GameObject;
		buildMask = 1 << LayerMask.NameToLayer("Building");
		playerMask = (1 << LayerMask.NameToLayer("Player"));
		playerLayer = LayerMask.NameToLayer("Player");
		rubbleMask = (1 << LayerMask.NameToLayer("rubble"));
 		// Replaces whatever was assigned to explode in the inspector with the loaded prefab.
 		explode = boom;
	}
	void Start() {
		CS = Camera.main.GetComponent<CameraShake>();
	}

	void OnCollisionEnter (Collision col){
		if(!hasExploded) {
			hasExploded = true;
			StartCoroutine(blowUp());
		}
  }

  /// <summary>
  /// Each collider is dispatched by tag: Building swaps only if it has a Building component, nuke
  /// always takes a flat 10 rather than this bomb's damage, and BuildingSection swaps directly.
  /// </summary>
  void switchBuildings(Collider[] colliders) {
    Building building = null;
    for(int g = 0; g < colliders.Length; g++) {
      if(colliders[g].CompareTag("Building")) {
        building = colliders[g].GetComponent<Building>();
        if(building) {
          building.swap();
        }
      }
      else if(colliders[g].CompareTag("nuke")) {
        colliders[g].GetComponent<nukeSection>().nuke.takeDamage(10f);
      }
      else if(colliders[g].CompareTag("BuildingSection")) {
        colliders[g].GetComponent<buildingSection>().swap();
      }
    }
  }


	IEnumerator blowUp() {
    yield return new WaitForFixedUpdate();

    // All three rubble tags share one clip; pickup, car and any unlisted tag get the regular clip.
    switch (gameObject.tag) {
				case "pickup": AudioController.Play("Bomb_Reg");
					break;
        case "car": AudioController.Play("Bomb_Reg");
					break;
				case "House": AudioController.Play("Bomb_House");
					break;
			case "sRubble": AudioController.Play("Bomb_Rubble");
				break;
			case "fRubble": AudioController.Play("Bomb_Rubble");
				break;
			case "nRubble": AudioController.Play("Bomb_Rubble");
				break;
				default: AudioController.Play("Bomb_Reg");
					break;
			}



    Vector3 explosionPos = transform.position;

    Collider[] colliders = Physics.OverlapSphere (explosionPos, radius, buildMask);
    if(colliders.Length > 0)
      switchBuildings(colliders);

    // The second query runs a physics step after the swaps, so anything they enabled has had a
    // step to register before it is searched.
    yield return new WaitForFixedUpdate();

    colliders = Physics.OverlapSphere (explosionPos, radius,
    (rubbleMask | playerMask));

    // Reflecting the velocity across the ground plane flips its y: falling along (0,-10,5) gives a
    // look direction of (0,10,5), which is then tilted by -20 degrees about x.
    Quaternion expRot = Quaternion.LookRotation(Vector3.Reflect(rigidbody.velocity, Vector3.up));
    expRot = expRot * Quaternion.Euler(-20, 0, 0);

    Instantiate(explode, transform.position, expRot);
    if(!CS.Shaking) {
      CS.DoShake();
    }

    // Only colliders with a rigidbody are affected; each one is made non-kinematic before the
    // force so it can move, and destroyRbody is added at most once per object.
    for (int i = 0; i < colliders.Length; i++) {
		    if (colliders[i].rigidbody) {
		        colliders[i].rigidbody.isKinematic = false;
		        colliders[i].rigidbody.AddExplosionForce (power,transform.position, radius);
            if(colliders[i].gameObject.layer == playerLayer
            && colliders[i].tag == "Player") {
              UnitPlayer player = colliders[i].GetComponent<UnitPlayer>();
              player.TakeDamage(damage , transform, 3, ragdoll);
            }

            else if(colliders[i].gameObject.rigidbody
            && colliders[i].gameObject.layer != playerLayer
            && !colliders[i].gameObject.GetComponent<destroyRbody>()) {
              colliders[i].gameObject.AddComponent("destroyRbody");
            }
        }
    }
    Destroy(gameObject);
	}

	void FixedUpdate () {
		// Keeps the bomb's nose along its flight path every physics step.
		transform.forward = rigidbody.velocity.normalized;
	}
}
