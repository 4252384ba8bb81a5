/*
 * Drives a one-shot glow flash: intensity climbs 0.08 per frame up to 10 (about 125 frames from
 * zero), then drops 0.5 per frame (about 20 frames). The object is destroyed when the intensity is
 * back at zero.
 */
using UnityEngine;

public class nuclearGlow : MonoBehaviour {

    public GlowEffect glow;
    bool up;
    bool cycle;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (glow.glowIntensity >= 10f)
        {
            if (!cycle)
            {
                up = false;
                cycle = true;
            }
        }
        else if (glow.glowIntensity <= 0)
        {
            if (!cycle)
            {
                up = true;
            }
            else
            {
                GameObject.Destroy(gameObject);
            }
        }
        if (up)
        {
            glow.glowIntensity += 0.08f;
        }
        else
        {
            glow.glowIntensity -= .5f;
        }
	}
}
