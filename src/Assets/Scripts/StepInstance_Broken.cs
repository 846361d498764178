/*
 * Once the bound step is broken, each frame drops four child pieces at 5 units per second. They
 * drift sideways at -2, -1, 1 and 2 and spin at different rates, with the spin mirrored when the x
 * scale is negative. Setup puts the pieces back when the object is reused.
 */
using UnityEngine;

public class StepInstance_Broken : StepInstance {
	private void Update() {
		if (orig != null && orig.broken) {
			float flipl = transform.localScale.x < 0? - 1: 1;
			transform.GetChild(0).position += (Vector3.right * -2 * Time.deltaTime) + (Vector3.up * -5  * Time.deltaTime);
			transform.GetChild(0).localRotation *= Quaternion.Euler(0, 0, Time.deltaTime * 50 * flipl);
			transform.GetChild(1).position += (Vector3.right * -1 * Time.deltaTime) + (Vector3.up * -5  * Time.deltaTime);
			transform.GetChild(1).localRotation *= Quaternion.Euler(0, 0, Time.deltaTime * -60 * flipl);
			transform.GetChild(2).position += (Vector3.right * 1 * Time.deltaTime) + (Vector3.up * -5 * Time.deltaTime);
			transform.GetChild(2).localRotation *= Quaternion.Euler(0, 0, Time.deltaTime * 40 * flipl);
			transform.GetChild(3).position += (Vector3.right * 2 * Time.deltaTime) + (Vector3.up * -5 * Time.deltaTime);
			transform.GetChild(3).localRotation *= Quaternion.Euler(0, 0, Time.deltaTime * -50 * flipl);
		}
	}
}
