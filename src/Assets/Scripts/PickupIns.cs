/*
 * Animates a pickup every frame according to its type. Coins swing back and forth, five-coin
 * pickups spin their first child, and lives pulse along heartAlarmAnim. OnEnable gives each pickup
 * a random starting phase so they do not move in sync.
 */
using UnityEngine;

public class PickupIns : MonoBehaviour {

	public Step.Pickup pickup;

	private float animCorazonLatino;
	private void OnEnable(){
		animCorazonLatino = Random.Range(0f, Interface.heartbeatTimeMax);
	}

	private void Update(){

		switch (pickup) {
			case Step.Pickup.Coin:
				float dur = 2;
				// The timer wraps within 0 to 2, and latigo traces a triangle wave 1 to 0 to 1.
				// The coin therefore turns from 180 to 0 and back to 180 degrees about every 1.54
				// seconds (2 / 1.3).
				animCorazonLatino = (animCorazonLatino + Time.deltaTime*1.3f)%dur;
				float latigo = Mathf.Abs((animCorazonLatino-(dur*0.5f))/(dur*0.5f));
				
				transform.localRotation = Quaternion.Euler(0, Mathf.Lerp(0, 180, latigo), 0);
				break;

			case Step.Pickup.Coin5:
				transform.GetChild(0).Rotate(0,0,Time.deltaTime*100);
				break;

			case Step.Pickup.Life:
				animCorazonLatino = (animCorazonLatino + Time.deltaTime)%Interface.heartbeatTimeMax;
				transform.localScale = Vector3.one*Interface.instance.heartAlarmAnim.Evaluate(animCorazonLatino);
				break;
		}
	}
}
