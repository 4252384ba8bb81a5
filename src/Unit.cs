/*
 * Base component for a game character that needs an Animator, a Rigidbody and a CapsuleCollider.
 * Awake finds the GameLogic object, caches the Player layer, loads a stats table from a
 * spreadsheet, and then sets starting health and base movement from that table before caching the
 * collider and animator. The stats must be filled before those reads, so any override of LoadStats
 * must still set stats. TakeDamage does nothing here and is left for subclasses to override.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
public class Unit : MonoBehaviour {

    protected GameLogic gameLogic;
    public GameObject carrying1;
    public float[,] stats;
    public bool debug;
    protected int playerLayer;
    protected Vector3 localGrav;
    public float currentBaseMove;
    protected float speed;
    public Animator anim;				            // Reference to the player's animator component.
    public AnimatorStateInfo currentBaseState;			// Information about the base layer of the animator cached.
    public AnimatorStateInfo currentBodState;
    public AnimatorStateInfo currentArmLState;
    public string unitName = string.Empty;
    public string matType = "Flesh";
    public int statsSheet = 1;
    public float turnSpeed = 100f;
	public float jumpSpeed = 100f;
    public float health = 100;
    public CapsuleCollider col;

    protected virtual void Awake() {

        // Looked up by object name. If no object named "GameLogic" exists, gameLogic stays null.
        GameObject gameLogicObject = GameObject.Find("GameLogic");
        if (gameLogicObject) {
            gameLogic = gameLogicObject.GetComponent<GameLogic>();
        }
        playerLayer = LayerMask.NameToLayer("Player");
        LoadStats();
        // Health comes from cell [0,0] and base move from cell [0,3]. A table smaller than one by
        // four throws here.
        health = stats[0, 0];
        currentBaseMove = stats[0, 3];
        col = GetComponent<CapsuleCollider>();
        anim = GetComponent<Animator>();
    }

    /// <summary>
    /// The default version ignores damage. The defaults give a 0.3 stun and a zero force modifier.
    /// </summary>
    public virtual void TakeDamage(float dmg, Transform hitPoint, int breakBlock = 0, bool makeRagdoll = false, float stunTime = .3f, float destroForce = 0, Vector3 forceMod = new Vector3()) { }

    /// <summary>
	/// Loads the stats.
	/// </summary>
	public virtual void LoadStats() {
        // The file path is built from unitName and statsSheet. With unitName "Yeti" and sheet 1 it
        // is "/Resources/Stats/Unit/YetiStats1.xls".
        stats = ExcelReader.ReadXLS("/Resources/Stats/Unit/" + unitName + "Stats" + statsSheet + ".xls", 1f);
        if (debug) {
            // Debug mode logs every cell, labelling the first index as Column and the second as
            // Row.
            for (int i = 0; i < stats.GetLength(0); i++) {
                for (int j = 0; j < stats.GetLength(1); j++) {
                    Debug.Log("Unit = " + unitName +
                        " || Column = " + i +
                        " || Row = " + j +
                        " || Data = " + stats[i, j]
                        );
                }
            }
        }
    }
}
