/*
 * Moves forward along its local Z axis, removes itself after bulletLife seconds, and on any
 * collision hurts a UnitPlayer that is on the Player layer and tagged Player, then destroys
 * itself.
 */
using UnityEngine;

public class bullet : MonoBehaviour {

	public float moveSpeed = 1000;
	public float bulletLife = 8;
	public float damage = 1;
	Vector3 currentVelocity;

	private int playerMask;
	private int playerLayer;
	// Use this for initialization
	void Start () {
		// This is a layer index, compared directly with gameObject.layer.
		playerLayer = LayerMask.NameToLayer("Player");
		playerMask = 1 << LayerMask.NameToLayer("Player");
	}
	
	// Update is called once per frame
	void Update () {
		currentVelocity = (Vector3.forward * moveSpeed) * Time.deltaTime;
		// Translate works in local space; with the defaults the bullet moves 1000 * 0.1 = 100
		// units per second.
		transform.Translate( currentVelocity * 0.1f);
		
		bulletLife -= Time.deltaTime;
		
		if (bulletLife <= 0) {
			Destroy (gameObject);
		}
	}
	void OnCollisionEnter(Collision col){
		if(col.gameObject.layer == playerLayer && col.gameObject.tag == "Player"){
			UnitPlayer player = col.gameObject.GetComponent<UnitPlayer>();
			
			if(player)
			{
				player.TakeDamage(damage, transform , 2, false, 0.30f, 0.0f,Vector3.zero);
			}
		}
		Destroy (gameObject);
	}
}
