/*
 * Car throwable: Start sets the bomb sound and explosion effect, and each blowUp call loads the
 * car settings row before running the base explosion.
 */
using System.Collections;
using UnityEngine;

public class ThrowableCar : Throwable
{
    protected virtual void Start()
    {
        explosionSFX = "Bomb_Reg";
        explosionParticle = Resources.Load("Throwables/Particles/Explode") as GameObject;
    }

    protected override IEnumerator blowUp()
    {
        LoadSets(ThrowableSettings.carSettings);

        return base.blowUp();
    }
}
