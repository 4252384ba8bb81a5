/*
 * Holds inspector-assigned references to a character's shoulders, elbows, hands, hips, knees,
 * feet, jaw and head, and has no logic of its own.
 */
using UnityEngine;


public class RagdollLimbs : MonoBehaviour {

    public GameObject lShoulder;
    public GameObject lElbow;
    public GameObject lHand;
    public GameObject lHip;
    public GameObject lKnee;
    public GameObject lFoot;
    public GameObject rShoulder;
    public GameObject rElbow;
    public GameObject rHand;
    public GameObject rHip;
    public GameObject rKnee;
    public GameObject rFoot;
    public GameObject jaw;
    public GameObject head;
}
