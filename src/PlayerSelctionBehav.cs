/*
 * Poses a character model for a selection screen by keeping its animator grounded and planting
 * each foot on the surface below it with inverse kinematics. Unity calls OnAnimatorIK on each IK
 * pass, which sends both feet to FootIK. FootIK casts a ray down from each foot and sets the IK
 * target and weight. Models whose name contains "Yeti" also fire their child RopeLauncher once at
 * start and disable its rope sets.
 */
using UnityEngine;

public class PlayerSelctionBehav : MonoBehaviour {
    
    public Animator anim;
    /// <summary>
    /// The player mask.
	/// </summary>
    private int playerMask;
    /// <summary>
    /// The cast dist.
	/// </summary>
    public float castDist = 5;
    /// <summary>
    /// The foot offset.
	/// </summary>
    public float footOffset = 1.3f;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
        anim = GetComponent<Animator>();
        // A mask with only the Player layer set, so foot rays hit only colliders on that layer.
        playerMask = 1 << LayerMask.NameToLayer("Player");
	    if (anim) {
	        anim.SetBool("grounded",true);
	    }
        if (name.Contains("Yeti")) {
            var rl = GetComponentInChildren<RopeLauncher>();
            // A model named with "Yeti" must have a RopeLauncher in its children, or rl is null
            // and this throws.
            rl.Fire(null, 0f, null);
            rl.ropeSets.Disable();
        }
	}

	/// <summary>
	/// Raises the animator IK event.
	/// </summary>
	void OnAnimatorIK(int layerIndex) {
        if (anim&& anim.enabled) {
            FootIK(anim.GetBoneTransform(HumanBodyBones.LeftFoot), AvatarIKGoal.LeftFoot);
            FootIK(anim.GetBoneTransform(HumanBodyBones.RightFoot), AvatarIKGoal.RightFoot);
        }
    }

	/// <summary>
	/// Places the foot on the ground below it.
	/// </summary>
 	/// <param name="foot">Foot.</param>
	/// <param name="footGoal">Foot goal.</param>
    void FootIK(Transform foot, AvatarIKGoal footGoal) {
        RaycastHit hit;
        Vector3 footPos = foot.position;
        // The ray starts one unit above the foot, so a foot already sunk slightly into the surface
        // still finds it. The ray reaches castDist below that point.
        footPos.y++;
        Debug.DrawRay(footPos, Vector3.down);
        if (Physics.Raycast(footPos, Vector3.down, out hit, castDist, playerMask)) {
 
            var hitNorm = hit.normal;
            
            // Both angles come from the rotation that turns the character's up vector onto the
            // surface normal. X is negated, and the yaw on the next lines keeps the character's
            // own heading.
            float angX = -Quaternion.FromToRotation(transform.up, hitNorm.normalized).eulerAngles.x;
            float angZ = Quaternion.FromToRotation(transform.up, hitNorm.normalized).eulerAngles.z;
            float origAng = transform.rotation.eulerAngles.y;
            // The raycast is already limited to castDist, so with the default of 5 this check
            // passes on every hit.
            if (hit.distance <= 8) {
                if (footGoal == AvatarIKGoal.LeftFoot) {
                    // The weights come from animator float parameters, so the animation decides
                    // how strongly each foot is pinned.
                    anim.SetIKPositionWeight(footGoal, anim.GetFloat("lfootCurve"));
                    anim.SetIKRotationWeight(footGoal, anim.GetFloat("lfootCurve"));
                } else {
                    anim.SetIKPositionWeight(footGoal, anim.GetFloat("rfootCurve"));
                    anim.SetIKRotationWeight(footGoal, anim.GetFloat("rfootCurve"));
                }
                // The target is raised by footOffset above the hit: a hit at y 0 puts the foot
                // target at y 1.3.
                anim.SetIKPosition(footGoal, new Vector3(hit.point.x, hit.point.y + footOffset, hit.point.z));
                anim.SetIKRotation(footGoal, Quaternion.Euler(new Vector3(angX, origAng, angZ)));
            }
        }
    }

}
