/*
 * Yeti player character that sets colliders, projectile and names, and outlines its first two
 * material slots. Its utility fires a tongue rope launcher and waits until the rope deactivates
 * before returning to ready. The combo hit checks use the same stats columns as UnitPlayerRobot,
 * and the third step checks both feet.
 */
using System.Collections;
using UnityEngine;

public class UnitPlayerYeti : UnitPlayer
{
    public GameObject tongue;
    private Material regMat;
    private Material outMat;
    private Material eyeMat;
    private RopeLauncher tongueLauncher;

    protected override void Awake()
    {
        // tongue must be assigned, since its RopeLauncher is fetched before the base Awake.
        tongueLauncher = tongue.GetComponent<RopeLauncher>();

        colNormY = 6.3f;
        colNormR = 2.5f;
        colNormH = 15f;

        colRagY = 12f;
        colRagR = 1.5f;
        colRagH = 8f;

		basicRanged = Resources.Load("regBullet2") as GameObject;

        unitName = "Yeti";
        matType = "Flesh";

        base.Awake();
    }

    protected override void Start()
    {
        // Fired with no target and its rope settings disabled at once, before materials load and
        // the base Start runs.
        tongueLauncher.Fire(null, 0, null);
        tongueLauncher.ropeSets.Disable();
        regMat = Resources.Load("Player/Materials/" + charName + matNum) as Material;
        outMat = Resources.Load("Player/Materials/" + charName + matNum + "Sil") as Material;
        eyeMat = Resources.Load("Player/Materials/eyes") as Material;
        base.Start();
    }

    public override void ActivateOutline()
    {
        Material[] mats = plyrRenderer.GetComponent<SkinnedMeshRenderer>().materials;
        mats[0] = outMat;
        // Slot 1 is outlined too and later restored to the eye material, so the renderer needs at
        // least two slots.
        mats[1] = outMat;
        plyrRenderer.GetComponent<SkinnedMeshRenderer>().materials = mats;
    }

    public override void DeactivateOutline()
    {
        Material[] mats = plyrRenderer.GetComponent<SkinnedMeshRenderer>().materials;
        mats[0] = regMat;
        mats[1] = eyeMat;
        plyrRenderer.GetComponent<SkinnedMeshRenderer>().materials = mats;
    }

	protected override IEnumerator doUtility()
    {
        StateTransition(ePlayerStates.PS_InCombo);
        anim.SetBool("Utility", true);

        canRot = false;
        canMove = false;
        canJump = false;

        yield return null;

        anim.SetBool("Utility", false);
        // Utility stays set for one frame only; the tongue fires at the opponent with stats column
        // 29.
        tongueLauncher.Fire(opponent, stats[0, 29], this);

        while (true)
        {
            // Checked before yielding, so an already inactive rope ends the utility in the same
            // frame.
            if (!tongueLauncher.ropeSets.isActive) break;
            yield return null;
        }

        StateTransition(ePlayerStates.PS_Ready);
        canUtility = true;
		
		yield return true;
	}

	protected override void CheckHit1()
	{
		StartCoroutine(CheckHit(ragdollLimbs.rHand.transform, stats[0, 10], false, stats[0, 16], 3f, stats[0, 13], 
			0, Vector3.zero));
        anim.speed = stats[0, 7];
	}

	protected override void CheckHit2()
	{
        StartCoroutine(CheckHit(ragdollLimbs.lHand.transform, stats[0, 11], false, stats[0, 17], 3f, stats[0, 14], 
			0, Vector3.zero));
        anim.speed = stats[0, 8];
	}

	protected override void CheckHit3()
	{
        // Each foot runs its own hit check with identical stats and a backward offset.
        StartCoroutine(CheckHit(ragdollLimbs.lFoot.transform, stats[0, 12], true, stats[0, 18], 2f, stats[0, 15], 
			1, -Vector3.forward));
        StartCoroutine(CheckHit(ragdollLimbs.rFoot.transform, stats[0, 12], true, stats[0, 18], 2f, stats[0, 15], 
			1, -Vector3.forward));
        anim.speed = stats[0, 9];
	}
}
