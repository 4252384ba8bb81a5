/*
 * Keeps the rigidbodies on this object and its children kinematic until root's rigidbody stops
 * being kinematic or root is gone. It checks once per frame, and when either happens it releases
 * them all and removes itself.
 */
using UnityEngine;

public class kinematicDep : MonoBehaviour
{
    public GameObject root;
    private Rigidbody[] dependentBodies;
    // Use this for initialization
    void Start()
    {
        dependentBodies = gameObject.GetComponentsInChildren<Rigidbody>();
    }



    private void activateDeps()
    {
        for (int i = 0; i < dependentBodies.Length; i++)
        {
            // The null check skips bodies destroyed since Start.
            if (dependentBodies[i] && dependentBodies[i].isKinematic)
            {
                dependentBodies[i].isKinematic = false;
            }
        }
        GameObject.Destroy(this);
    }

    // Update is called once per frame
    void Update()
    {
        if (root)
        {
            if (!root.rigidbody.isKinematic)
            {
                activateDeps();
            }
        }
        else
        {
            activateDeps();
        }
    }
}
