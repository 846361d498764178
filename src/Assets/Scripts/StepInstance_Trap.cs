/*
 * Jaw height follows timeTrap. It eases from 1.2 down to 0 during the first second, then rises
 * back during the second, closing at timeTrap 1, just after Step.safe's unsafe window.
 */
using UnityEngine;

public class StepInstance_Trap : StepInstance {
	private const float height = 1.2f;
	public Transform jaw;
	public void Update () {
		if (orig == null) {
			return;
		}
		float val = 0;
		if (orig.timeTrap <= 1) {
			val = Easing.Cubic.In(orig.timeTrap);
			val = Mathf.Lerp(height, 0, val);
		} else
		{
			val = Easing.Quartic.Out(orig.timeTrap-1);
			val = Mathf.Lerp(0, height, val);
		}
		jaw.transform.localPosition = new Vector3(0, val, 0);
	}
}
