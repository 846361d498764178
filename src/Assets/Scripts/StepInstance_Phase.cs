/*
 * Alpha follows timePhase: it fades in over 0.125 to 0.225 (for example, 0.175 gives 0.5), stays
 * full until 0.775, fades out by 0.875, and is 0 otherwise.
 */
using UnityEngine;

public class StepInstance_Phase : StepInstance {
	// Update is called once per frame
	private void Update () {
		if (orig != null) {
			float val = orig.safe ? 1 : 0;
			if (orig.timePhase > 0.125f && orig.timePhase < (0.125f+0.1f)) {
				val = (orig.timePhase - 0.125f)/0.1f;
			}
			if (orig.timePhase > (0.875f-0.1f) && orig.timePhase < 0.875f) {
				val = 1-(orig.timePhase-(0.875f-0.1f))/0.1f;
			}
			GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, val);
		}
	}
}
