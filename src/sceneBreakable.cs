/*
 * Breaks a scene prop into its wreck: any collision calls swap, which destroys the intact mesh and
 * collider, shows the hidden wreck and frees its rigidbodies with a destroyRbody component.
 * explode does the same but also blasts the pieces outward and destroys the particle object
 * instead of stopping its emission.
 */
using UnityEngine;

public class sceneBreakable : Building {

    public GameObject particle;
	// Use this for initialization
	void Start () {
        wreck.SetActive(false);
	}
	
    private void OnCollisionEnter(Collision col)
    {
        swap();
    }

    public void explode()
    {
        Destroy(building);
        Destroy(gameObject.collider);
        wreck.SetActive(true);
        for (int i = 0; i < rbodies.Length; i++)
        {
            // The null check skips pieces already destroyed.
            if (rbodies[i] != null)
            {
                rbodies[i].isKinematic = false;
                rbodies[i].AddExplosionForce(5000f, gameObject.transform.position, 100f, 20.5f);
                rbodies[i].gameObject.AddComponent("destroyRbody");
            }
        }
        if (particle)
        {
            GameObject.Destroy(particle);
        }
    }

    public override void swap(Collision col = null)
    {
        Destroy(building);
        Destroy(gameObject.collider);
        wreck.SetActive(true);
        for (int i = 0; i < rbodies.Length; i++)
        {
            if (rbodies[i] != null)
            {
                rbodies[i].isKinematic = false;
                rbodies[i].gameObject.AddComponent("destroyRbody");
            }
        }
        if (particle)
        {
            particle.particleEmitter.emit = false;
        }
    }
}
