/*
 * Samples three animation curves at a running clock, so callers can read scale, height offset and
 * tilt after each step.
 */
using UnityEngine;

// One loop of a squash (scaleY), hop (height) and tilt (tilt, degrees) animation, sampled by Character.
public class AnimateFX : MonoBehaviour {
	public AnimationCurve scaleY;
	public AnimationCurve height;
	public AnimationCurve tilt;

	[HideInInspector] public Vector3 scale = Vector3.one;
	[HideInInspector] public Vector3 position;
	[HideInInspector] public float angle;
	[HideInInspector] public int loops;
	float time;

	public void Reset () {
		time = 0f;
		loops = 0;
		Sample();
	}

	public bool Delta (float _dt) {
		// The loop length is the time of the last scaleY key, so scaleY needs at least one key.
		float length = scaleY.keys[scaleY.length - 1].time;
		time += _dt;
		bool end = time >= length;
		if (end) {
			// Wrapping with modulo keeps the overshoot; a loop of 1 s stepped from 0.9 by 0.2
			// lands at 0.1 and returns true once.
			time %= length;
			loops++;
		}
		Sample();
		return end;
	}

	void Sample () {
		float y = scaleY.Evaluate(time);
		// Width takes 2 - y, so y = 1.05 gives (0.95, 1.05, 1) and the area stays near constant.
		scale = new Vector3(2f - y, y, 1f);
		position = Vector3.up * At(height);
		angle = At(tilt);
	}

	float At (AnimationCurve _c) {
		// Height and tilt fall back to 0 when their curve is null or empty.
		return _c != null && _c.length > 0 ? _c.Evaluate(time) : 0f;
	}
}
