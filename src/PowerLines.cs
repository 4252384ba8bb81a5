/*
 * Restarts the power lines' "pLhit" animation whenever anything enters their trigger. If it is a
 * player, it also throws the player back toward the world center with an impulse and applies
 * damage.
 */
using UnityEngine;

public class PowerLines : MonoBehaviour
{
    int playerLayer;

	void Start () 
	{
        playerLayer = LayerMask.NameToLayer("Player");
	}
        void OnTriggerEnter(Collider col)
    {
        // Stopping first makes "pLhit" play again from its start even if it is still running.
        gameObject.animation.Stop();
        gameObject.animation.Play("pLhit");
        if (col.gameObject.tag == "Player")
        {
            UnitPlayer player = col.gameObject.GetComponent<UnitPlayer>();

            //Push player toward the center of the board.
            player.rigidbody.AddForce((player.transform.position - GameObject.Find("WorldCenter").transform.position).normalized * -20000, ForceMode.Impulse);
            // The impulse is the normalized center-to-player direction times -20000, so the push
            // points at WorldCenter.
            player.TakeDamage(30, player.transform, -1, true, 1.5f, 0);
        }
    }
}
