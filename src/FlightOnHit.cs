using UnityEngine;

public class FlightOnHit : MonoBehaviour {
	
	//set by HeliController at speed 20 and over
	public bool terrainHitDestroy;
	
	void OnCollisionEnter(Collision col) {
		//terrain is on layer 12, as in the ground check
		if(terrainHitDestroy && col.gameObject.layer == 12){
			// 1000 is the full starting hit points, so one such hit destroys.
			gameObject.GetComponent<DamageManager>().ApplyDamage(1000, col.gameObject);
		}
	}
}
