/*
 * Loops an object's scale between its starting size and two thirds of it, in steps of 0.05 per
 * frame, and resets it to full size when disabled.
 */
using UnityEngine;

public class pulse : MonoBehaviour {

    private Vector3 max;
    private Vector3 min;
    private bool grow;
	// Use this for initialization
	void Start () {
        max = gameObject.transform.localScale;
        min = max / 1.5f;
	}
	
	// Update is called once per frame
	void Update () {
        // Direction turns within 5% of either end, so starting from 3 it shrinks to about 2.1 and
        // grows back to about 2.9.
        if (transform.localScale.sqrMagnitude >= (max * 0.95f).sqrMagnitude)
        {
            grow = false;
        }
        else if (transform.localScale.sqrMagnitude <= (min * 1.05f).sqrMagnitude)
        {
            grow = true;
        }

        if (grow)
        {
            transform.localScale += new Vector3(.05f, .05f, .05f);
        }
        else
        {
            transform.localScale -= new Vector3(.05f, .05f, .05f);
        }
	}

    private void OnDisable()
    {
        transform.localScale = max;
    }
}
