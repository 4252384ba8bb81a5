/*
 * Turns a gas station into a burning wreck once its hit points run out. Both takeDamage and swap
 * lower hp, and the first call that leaves it at or below zero destroys the intact mesh and
 * collider and shows the wreck and blast mark. That call also throws nearby rubble, hurts nearby
 * players, spawns explosion and fire effects and plays a sound. It then removes this component, so
 * the whole sequence runs only once.
 */
using UnityEngine;

public class gasStation : Building
{
    public GameObject gSexplode;
    public GameObject explosion;

    public GameObject fire;
    private bool hasFire = false;
    private CameraShake CS;
    private int playerMask;
    private int playerLayer;
    private int rubbleMask;

    /// <summary>
    /// This sets the explosion force and the rubble search radius; players are searched within
    /// twice the radius, 37.5.
    /// </summary>
    private float power = 15000f;
    private float radius = 18.75f;

    private float hp = 70;

    // Use this for initialization
    void Start()
    {
        numPeople = 0;
        CS = Camera.main.GetComponent<CameraShake>();
        // Shifting by the layer index gives the bit mask that OverlapSphere expects.
        playerMask = 1 << LayerMask.NameToLayer("Player");
        playerLayer = LayerMask.NameToLayer("Player");
        rubbleMask = 1 << LayerMask.NameToLayer("rubble");
    }

    private void OnCollisionEnter(Collision col)
    {

    }

    public override void takeDamage(float damage)
    {
        hp -= damage;
        if (hp <= 0)
        {
            swap();
        }
    }

    /// <summary>
    /// Each call costs 25 hp on its own, so from 70 the third plain call explodes it (45, 20, -5).
    /// takeDamage only calls this once hp is already at or below zero, so that call always explodes
    /// it.
    /// </summary>
    public override void swap(Collision col = null)
    {
        hp -= 25f;
        if (hp <= 0)
        {
            // Get rid of collider
            Destroy(collider);

            // Get rid of normal mesh
            Destroy(building);

            // Activate the destroyed objects
            blastMark.SetActive(true);
            wreck.SetActive(true);
            // This runs after the wreck is activated, since OverlapSphere only finds colliders on
            // active objects.
            Collider[] objs = Physics.OverlapSphere(wreck.transform.position, radius, rubbleMask);
            if (!CS.Shaking)
            {
                CS.DoShake(0.3f, 0.02f);
            }
            GameObject.Instantiate(explosion, transform.position, Quaternion.identity);
            for (int i = 0; i < objs.Length; i++)
            {
                if (objs[i].rigidbody)
                {
                    objs[i].rigidbody.isKinematic = false;
                    objs[i].rigidbody.AddExplosionForce(power, gSexplode.transform.position, radius, 50f);
                    if (!objs[i].gameObject.GetComponent<destroyRbody>())
                    {
                        objs[i].gameObject.AddComponent("destroyRbody");
                    }
                }
            }

            objs = Physics.OverlapSphere(wreck.transform.position, radius * 2f, playerMask);
            for (int i = 0; i < objs.Length; i++)
            {
                if (objs[i].gameObject.rigidbody)
                {
                    UnitPlayer unit = objs[i].GetComponent<UnitPlayer>();
                    if (unit != null)
                    {
                        unit.TakeDamage(30, objs[i].transform, 5, true, 1.5f, 7f);
                    }
                }
            }
            Vector3 fireT = transform.position;
            fireT.y += 1;
            if (!hasFire)
            {
                GameObject.Instantiate(fire, fireT, Quaternion.identity);
                hasFire = true;
            }

            AudioController.Play("Bomb_GasStation");

            GameObject.Destroy(this);
        }
    }
}
