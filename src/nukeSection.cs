/*
 * Forwards damage taken by this part to its nuke, 10 by default.
 */
using UnityEngine;

public class nukeSection : MonoBehaviour {
    public Nuke nuke;

    public void takeDamage(float amount = 10)
    {
        nuke.takeDamage(amount);
    }
}
