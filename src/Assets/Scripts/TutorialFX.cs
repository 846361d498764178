/*
 * Animates one tutorial hand, on the left or right side according to right. Each frame it pins the
 * parent just above the player's starting height and loops the hand's vertical scale along scale2.
 * Each time the loop passes 0.5 s, it plays a spark burst. The right instance starts half a loop
 * later, so a left and a right instance alternate. The text sprite follows the language setting on
 * enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialFX : MonoBehaviour {
	private const float sparkTimeMax = 0.5f;
	private const float sparksize = .17f;
	public bool right;

	public AnimationCurve scale2;
	public Transform hand;
	public Transform[] sparks;
	private float[] sparkRot;
	private Vector3[] sparkPos1, sparkPos2;
	public SpriteRenderer textRend;
	public Sprite[] langs;
	private float length;

	private float time = 0f;
	private float sparkTime = 0f;

	private void OnEnable() {
		textRend.sprite = langs[Options.language.content];
	}

	private void Start() {
		sparkRot = new float[sparks.Length];
		sparkPos1 = new Vector3[sparks.Length];
		sparkPos2 = new Vector3[sparks.Length];

		// The loop length is the time of the curve's last key.
		length = scale2[scale2.length - 1].time;
		if (right) {
			time = length / 2f;
		}
		for (int i = 0; i < sparks.Length; i++) {
			sparkRot[i] = sparks[i].localRotation.eulerAngles.z;
			sparkPos1[i] = sparks[i].localPosition;
			// The second spark position is 0.42 units along each spark's up axis.
			sparkPos2[i] = sparks[i].localPosition + sparks[i].up * .42f;
		}
	}

	private void Update() {
		float totalOffset = Scenario.playerHeight + Control.instance.startOffset + Scenario.vDist + .6f;
		transform.parent.position = new Vector3(0, totalOffset, 0);
		transform.position = new Vector3((Scenario.limitX + 1.5f) * (right ? .5f : -.5f), transform.position.y, transform.position.z);
		
		float past = time;
		time = (time + Time.deltaTime) % (length);
		float scaleY = scale2.Evaluate(time);

		hand.localScale = new Vector3((right ? 1f : -1f), scaleY, 1f);

		// Fires once per loop, when the time crosses 0.5 s.
		if (past < sparkTimeMax && time >= sparkTimeMax) {
			sparkTime = sparkTimeMax;
		}
		float sparkA = 0;
		if (sparkTime > 0f) {
			sparkTime -= Time.deltaTime;
			bool second = sparkTime < sparkTimeMax / 2f;
			// The burst lasts 0.5 s. In the first half sparkA grows from 0 to 1 at sparkPos1; in
			// the second half it shrinks back to 0 at sparkPos2, rotated by 180 degrees.
			sparkA = (second ? sparkTime : 1f * sparkTimeMax / 2f - (sparkTime - 1f * sparkTimeMax / 2f)) / (sparkTimeMax / 2f);
			for (int i = 0; i < sparks.Length; i++) {
				sparks[i].transform.localPosition = (second ? sparkPos2[i] : sparkPos1[i]);
				sparks[i].localRotation = Quaternion.Euler(0f, 0f, sparkRot[i] + (!second ? 0 : 180f));
			}
		}
		for (int i = 0; i < sparks.Length; i++) {
			sparks[i].transform.localScale = new Vector3(.06f, sparksize * sparkA, 1f);
		}

	}
}
