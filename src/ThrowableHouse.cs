/*
 * House throwable that, on its first collision, removes its house model and releases the smashed
 * version, then runs its own copy of the explosion. Unlike the base, it breaks buildings in range
 * whatever its destroy force is. It also passes 5 rather than 1 as the third TakeDamage argument.
 */
using System.Collections;
using UnityEngine;

public class ThrowableHouse : Throwable
{
    public GameObject house, smash, debris;

    protected virtual void Start()
    {
        explosionSFX = "Bomb_House";
        explosionParticle = Resources.Load("Throwables/Particles/Dust") as GameObject;
    }

    protected override IEnumerator blowUp()
    {
        // Loaded before the hasExploded check, so every call refreshes the house settings, even
        // after the explosion has begun.
        LoadSets(ThrowableSettings.houseSettings);

        if(!hasExploded)
        {
            hasExploded = true;
            // Runs before any wait, so the intact model disappears on the impact frame.
            swap();

            //Play explosion sound
            if (explosionSFX != null)
            {
                AudioController.Play(explosionSFX, GlobalSettings.sfxVolume).audio.priority = 130;
            }

            Vector3 explosionPos = transform.position;
            yield return new WaitForFixedUpdate();
            Collider[] colliders = Physics.OverlapSphere(explosionPos, radius, buildMask);
            if (colliders.Length > 0)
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
                        player.TakeDamage(damage, transform, 5, ragdoll, stunTime, destroForce);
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
    /// <summary>
    /// Destroys the house child, activates smash and detaches it so it outlives the
    /// Destroy(gameObject) at the end of blowUp; house and smash must be assigned.
    /// </summary>
    void swap()
    {
        Destroy(house);
        smash.SetActive(true);
        smash.transform.parent = null;

        AudioController.Play("Bomb_House");
    }


}
