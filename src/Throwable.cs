/*
 * Base behaviour for thrown objects that explode on their first collision. A coroutine first
 * breaks buildings in range, then queries rubble and players, pushes their rigidbodies, damages
 * players and tags other physics objects with destroyRbody before destroying itself. Strength
 * values come from a settings row copied in by LoadSets, which subclasses call with their own
 * table.
 */
using System.Collections;
using UnityEngine;

public class Throwable : MonoBehaviour
{
    protected float impactForce = 500;
    protected float radius = 12;
    protected float damage = 1;

    //Level Settings
    protected float stunTime = 1;
    public float distance = 1;
    protected bool ragdoll = false;
    protected float camShake = 0;
    protected float destroForce = 0;

    protected bool hasExploded = false;
    protected int buildMask;
    protected int playerMask;
    protected int playerLayer;
    protected int rubbleMask;

    protected GameObject explosionParticle;
    protected string explosionSFX;
    protected CameraShake CS = null;
    public int size = 1;

    void Awake () 
    {
        // Masks are bit flags for Physics queries (a layer at index 8 gives 256), while
        // playerLayer stays a plain index for comparing with gameObject.layer.
        buildMask = 1 << LayerMask.NameToLayer("Building");
        playerMask = 1 << LayerMask.NameToLayer("Player");
        playerLayer = LayerMask.NameToLayer("Player");
        rubbleMask = 1 << LayerMask.NameToLayer("rubble");
        CS = Camera.main.GetComponent<CameraShake>();
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, radius);
    }

    void OnCollisionEnter(Collision col)
    {
        StartCoroutine(blowUp());
    }

    protected virtual IEnumerator blowUp()
    {
        if (!hasExploded)
        {
            // Set before the first yield, so collisions arriving during the waits below find it
            // true and skip the explosion.
            hasExploded = true;

            //Play explosion sound
            if (explosionSFX != null)
            {
                AudioController.Play(explosionSFX, GlobalSettings.sfxVolume).audio.priority = 140;
            }

            // Captured now because the object keeps moving during the two fixed-step waits.
            Vector3 explosionPos = transform.position;
            yield return new WaitForFixedUpdate();
            Collider[] colliders = Physics.OverlapSphere(explosionPos, radius, buildMask);

            //break buildings is destroForce is 2+
            if (colliders.Length > 0 && destroForce >= 2)
                switchBuildings(colliders);


            // A second fixed step separates the building pass from the rubble and player query.
            yield return new WaitForFixedUpdate();
            colliders = Physics.OverlapSphere(explosionPos, radius, rubbleMask | playerMask);

            //Create explosion particle
            Quaternion expRot = Quaternion.LookRotation(Vector3.Reflect(rigidbody.velocity, Vector3.up));
            // The velocity is mirrored across the ground plane, so a hit moving along (0,-10,10)
            // faces the effect along (0,10,10). It is then tilted a further 20 degrees upward.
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
                    // Made non-kinematic so the explosion force, which falls off across the
                    // radius, can move the body.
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
                        // The GetComponent check above keeps a body caught by several explosions
                        // from getting a second destroyRbody.
                        colliders[i].gameObject.AddComponent("destroyRbody");
                    }
                }
            }
            Destroy(gameObject);
            yield return true;
        }
    }
    
    /// <summary>
    /// Sorts building-layer colliders by tag. A gasStation takes five times the damage instead of
    /// swapping, other Building components swap, a "nuke" section passes 10 damage to its nuke, and
    /// a "BuildingSection" swaps. Anything else is ignored.
    /// </summary>
    protected void switchBuildings(Collider[] colliders)
    {
        Building building = null;

        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].CompareTag("Building"))
            {
                building = colliders[i].GetComponent<Building>();
                if (building)
                {
                    if (building is gasStation) building.takeDamage(damage * 5);
                    else building.swap(null);
                }
            }
            else if (colliders[i].CompareTag("nuke")) colliders[i].GetComponent<nukeSection>().nuke.takeDamage(10);
            else if (colliders[i].CompareTag("BuildingSection"))
                colliders[i].GetComponent<buildingSection>().swap();
        }
    }
    
    
    /// <summary>
    /// Copies row 0 of a settings table, columns 0 to 7, in this order: damage, radius, distance,
    /// stun, ragdoll flag, force, shake and destroy force. The table needs at least eight columns,
    /// and any column 4 value above zero turns ragdoll on.
    /// </summary>
    protected void LoadSets(float[,] sets)
    {
        //damage
        damage = sets[0, 0];
        //radius
        radius = sets[0, 1];
        //distance
        distance = sets[0, 2];
        //stun duration
        stunTime = sets[0, 3];
        //ragdoll
        if (sets[0, 4] > 0)
            ragdoll = true;
        else ragdoll = false;
        //force
        impactForce = sets[0, 5];
        //shake
        camShake = sets[0, 6];
        //destroyforce
        destroForce = sets[0, 7];
    }
}
