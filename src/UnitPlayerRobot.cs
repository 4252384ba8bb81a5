/*
 * Robot player character that sets its collider sizes, ranged projectile and names, swaps its
 * first material for an outline version, and implements a dash utility and three combo hit checks.
 * The dash moves forward at a fixed speed for a set time, then eases to a stop, with a left-elbow
 * hit check started at its beginning.
 */
using System.Collections;
using UnityEngine;

public class UnitPlayerRobot : UnitPlayer
{
    private Material regMat;
    private Material outMat;

    DashTrail dashTrail;

    protected override void Awake()
    {
        dashTrail = GetComponentInChildren<DashTrail>();

        // Assigned before base.Awake so they are in place when the base runs.
        colNormY = 8f;
        colNormR = 2.5f;
        colNormH = 17f;

        colRagY = 13f;
        colRagR = 1f;
        colRagH = 8f;

		basicRanged = Resources.Load("regBullet") as GameObject;

        unitName = "Robot";
        matType = "Metal";

        base.Awake();
    }

    protected override void Start()
    {
        // Names join charName and matNum, with a Sil suffix for the outline variant.
        regMat = Resources.Load("Player/Materials/" + charName + matNum) as Material;
        outMat = Resources.Load("Player/Materials/" + charName + matNum + "Sil") as Material;
        base.Start();
    }

    public override void ActivateOutline()
    {
        // The materials getter returns an array, so slot 0 is changed there and the whole array
        // assigned back for it to take effect.
        Material[] mats = plyrRenderer.GetComponent<SkinnedMeshRenderer>().materials;
        mats[0] = outMat;
        plyrRenderer.GetComponent<SkinnedMeshRenderer>().materials = mats;
    }
    
    public override void DeactivateOutline()
    {
        Material[] mats = plyrRenderer.GetComponent<SkinnedMeshRenderer>().materials;
        mats[0] = regMat;
        plyrRenderer.GetComponent<SkinnedMeshRenderer>().materials = mats;
    }

	protected override IEnumerator doUtility()
    {
        dashTrail.trail.SetActive(true);

        StateTransition(ePlayerStates.PS_InCombo);
        anim.SetBool("Utility", true);

        canRot = false;
        canMove = false;
        canJump = false;

        yield return null;

        // Hits are enabled one frame in, alongside a left-elbow check using stats columns 27, 29,
        // 28 and 34.
        getHits = true;
        StartCoroutine(CheckHit(ragdollLimbs.lElbow.transform, stats[0, 27], true, stats[0, 29], stats[0, 28], stats[0, 34], 
			0, Vector3.zero));
        Vector3 startPos = transform.position;

        float currentStep = 0f;
        float speed = stats[0, 25];
        float duration = stats[0, 26];

        // Each frame yields before moving, so the dash starts next frame and takes at least one
        // step even with a duration of 0.
        while (true)
        {
            yield return null;
            transform.Translate(Vector3.forward * speed * Time.deltaTime, Space.Self);
            currentStep += Time.deltaTime;
            if (currentStep >= duration) break;
        }

        anim.SetBool("Utility", false);
        // The ease-out factor drops from 1 by twice the frame time, reaching 0 after about 0.5 s
        // and adding roughly a quarter of speed in distance: speed 40 travels about 10 more units.
        currentStep = 1f;

        while (true)
        {
            yield return null;
            transform.Translate(Vector3.forward * speed * currentStep * Time.deltaTime, Space.Self);
            currentStep -= Time.deltaTime * 2f;
            if (currentStep <= 0f) break;
        }

        dashTrail.trail.SetActive(false);

        StateTransition(ePlayerStates.PS_Ready);
        getHits = false;
        canUtility = true;
    }

	protected override void CheckHit3()
	{
        StartCoroutine(CheckHit(ragdollLimbs.lHand.transform, stats[0, 12], true, stats[0, 18], 3f, stats[0, 15], 1, 
			new Vector3(0, 1, 0.2f)));
        anim.speed = stats[0, 9];
	}

	protected override void CheckHit2()
	{
        StartCoroutine(CheckHit(ragdollLimbs.rFoot.transform, stats[0, 11], false, stats[0, 17], 2f, stats[0, 14], 0, 
			Vector3.zero));
        anim.speed = stats[0, 8];
	}

	/// <summary>
	/// Combo step n checks with stats columns 9+n, 15+n and 12+n and sets the animator speed from
	/// column 6+n; steps 1 to 3 use the right hand, right foot and left hand.
	/// </summary>
	protected override void CheckHit1()
	{
        StartCoroutine(CheckHit(ragdollLimbs.rHand.transform, stats[0, 10], false, stats[0, 16], 2f, stats[0, 13], 0, 
			Vector3.zero));
        anim.speed = stats[0, 7];
	}

    protected override void TurnOffTrails()
    {
        // Destroys the object holding the first TrailRenderer under the carried object, if one is
        // carried, then hides the dash trail.
        if (carrying1)
        {
            TrailRenderer trail = carrying1.GetComponentInChildren<TrailRenderer>();
            if (trail) Destroy(trail.gameObject);
        }
        dashTrail.trail.SetActive(false);
    }
}
