/*
 * Rubble throwable whose strength depends on size: OnEnable loads the small, medium or large
 * settings row, and any other size keeps Throwable's field defaults. Its explosion mirrors the
 * base one, except that large rubble first spawns a broken-apart prefab chosen from three loaded
 * in Start. Settings are read per enable rather than per blowUp, so size must be set before the
 * object is enabled.
 */
using System.Collections;
using UnityEngine;

public class ThrowableRubble : Throwable
{
    /// <summary>
    /// Large-rubble prefabs indexed 0 to 2, filled in Start.
    /// </summary>
    private GameObject[] lRubble = new GameObject[3];
    private bool hasExploded2 = false;

    protected virtual void Start()
    {
        explosionSFX = "Bomb_Rubble";
        explosionParticle = Resources.Load("Throwables/Particles/Dust") as GameObject;
        lRubble[0] = Resources.Load("Throwables/lRubble1") as GameObject;
        lRubble[1] = Resources.Load("Throwables/lRubble2") as GameObject;
        lRubble[2] = Resources.Load("Throwables/lRubble3") as GameObject;
    }

    void OnEnable()
    {
        // Runs after Awake and before Start, and again each time the object is re-enabled.
        switch (size)
        {
            case 1:
                LoadSets(ThrowableSettings.sRubbleSettings);
                break;
            case 2:
                LoadSets(ThrowableSettings.mRubbleSettings);
                break;
            case 3:
                LoadSets(ThrowableSettings.lRubbleSettings);
                break;
            default:
                break;
        }
    }

    protected override IEnumerator blowUp()
    {
        if (!hasExploded)
        {
            hasExploded = true;

            //break apart if large rubble
            if (size == 3)
            {
                // Captured so the broken pieces appear exactly where this rubble is.
                Vector3 posi = transform.position;
                Quaternion rot = transform.rotation;
                // The first material of the first MeshRenderer here or in a child picks the prefab
                // by the first digit matched in check order. For example, rubble2 (Instance) gives
                // lRubble[1], while rubble12 matches "1" first and gives lRubble[0]. Names with
                // none of these digits fall back to lRubble[0].
                string sName = GetComponentInChildren<MeshRenderer>().materials[0].name;
                if (sName.Contains("1"))
                {
                    Instantiate(lRubble[0], posi, rot);
                }
                else if (sName.Contains("2"))
                {
                    Instantiate(lRubble[1], posi, rot);
                }
                else if (sName.Contains("3"))
                {
                    Instantiate(lRubble[2], posi, rot);
                }
                else
                {
                    Instantiate(lRubble[0], posi, rot);
                }
            }
            

            //Play explosion sound
            if (explosionSFX != null)
            {
                AudioController.Play(explosionSFX, GlobalSettings.sfxVolume).audio.priority = 130;
            }
            
            Vector3 explosionPos = transform.position;
            yield return new WaitForFixedUpdate();
            // From here the steps match Throwable.blowUp, using the settings loaded in OnEnable.
            Collider[] colliders = Physics.OverlapSphere(explosionPos, radius, buildMask);

            //break buildings is destroForce is 2+
            if (colliders.Length > 0 && destroForce >= 2)
                switchBuildings(colliders);


            yield return new WaitForFixedUpdate();
            colliders = Physics.OverlapSphere(explosionPos, radius, rubbleMask | playerMask);

            //Create explosion particle
            Quaternion expRot = Quaternion.LookRotation(Vector3.Reflect(rigidbody.velocity, Vector3.up));
            expRot *= Quaternion.Euler(-20, 0, 0);
            if (explosionParticle)
                Instantiate(explosionParticle, transform.position, expRot);

            //CameraShake
            if (!CS.Shaking && camShake >= 1)
                CS.DoShake(.3f, .02f);

            //Push stuff away
            for (int i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].rigidbody)
                {
                    colliders[i].rigidbody.isKinematic = false;
                    colliders[i].rigidbody.AddExplosionForce(impactForce, transform.position, radius);

                    //if hits a player, damage that player
                    if (colliders[i].gameObject.layer == playerLayer && colliders[i].tag == "Player")
                    {
                        UnitPlayer player = colliders[i].GetComponent<UnitPlayer>();
                        player.TakeDamage(damage, transform, 1, ragdoll, stunTime, destroForce);
                    }
                    //else add the destroyRbody script for physics objects
					else if(colliders[i].gameObject.rigidbody && colliders[i].gameObject.layer != playerLayer 
					&& !colliders[i].gameObject.GetComponent<destroyRbody>())
                    {
                        colliders[i].gameObject.AddComponent("destroyRbody");
                    }
                }
            }
            Destroy(gameObject);
            yield return true;
        }
    }    
}
