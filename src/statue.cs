/*
 * On a collision the statue destroys its collider and intact model and shows the broken version.
 */
using UnityEngine;

public class statue : MonoBehaviour {
    public GameObject unbroken;
    public GameObject broken;
	// Use this for initialization
	void Start () {
	
	}
	
    void OnCollisionEnter(Collision col)
    {
        swap();
    }

    void swap()
    {
        Destroy(collider);
        Destroy(unbroken);
        broken.SetActive(true);
    }
}
