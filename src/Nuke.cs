/*
 * A building with hit points. The takeDamage call that takes hp to zero or below swaps it to its
 * wreck, once, and sets off the nuclear flash by activating glow (which carries nuclearGlow).
 */
using UnityEngine;

public class Nuke : Building {
	public float hp = 100;
	public GameObject glow;

	public override void takeDamage(float damage) {
		if(hp <= 0) {
			return;
		}
		hp -= damage;
		if(hp <= 0) {
			swap();
			glow.SetActive(true);
		}
	}
}
