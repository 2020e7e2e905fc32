/*
 * Subtracts each hit's damage, and at zero or below calls HeliController.StopAnimation and
 * destroys the helicopter's object.
 */
using UnityEngine;

public class DamageManager : MonoBehaviour {
	
	public int hitPoints = 1000;
	
	public void ApplyDamage(int damage, GameObject attacker){
		hitPoints -= damage;
		
		if(hitPoints <= 0){
			gameObject.GetComponent<HeliController>().StopAnimation();
			Destroy(gameObject);
		}
	}
}
