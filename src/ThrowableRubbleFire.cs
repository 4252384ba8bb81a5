/*
 * Burning rubble with the same size-based settings from the inherited OnEnable and the same
 * explosion steps as the base. It skips the large-rubble break-apart, uses a fire dust effect, and
 * gives every damaged player a fire damage-over-time as well.
 */
using System.Collections;
using UnityEngine;

public class ThrowableRubbleFire : ThrowableRubble
{
    /// <summary>
    /// Replaces ThrowableRubble.Start, so only sound and effect are set and the large-rubble
    /// prefabs are not loaded; this class's blowUp never uses them.
    /// </summary>
    protected override void Start()
    {
        explosionSFX = "Bomb_Rubble";
        explosionParticle = Resources.Load("Throwables/Particles/fDust") as GameObject;
    }

    protected override IEnumerator blowUp()
    {
        if (!hasExploded)
        {
            hasExploded = true;

			//Play explosion sound
            if (explosionSFX != null)
            {
                AudioController.Play(explosionSFX, GlobalSettings.sfxVolume).audio.priority = 130;
            }
			
            Vector3 explosionPos = transform.position;
            yield return new WaitForFixedUpdate();
            // Building breaking still needs a destroForce of 2 or more from the size row.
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

                        // Added after the direct damage, with values from row 0, columns 0 and 1,
                        // of the fire table, independent of size; the player needs a Dots
                        // component.
                        player.GetComponent<Dots>().AddFireDot(ThrowableSettings.fRubbleSettings[0, 0], 
							ThrowableSettings.fRubbleSettings[0, 1]);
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
