/*
 * Shakes the camera by jittering its local position around the spot recorded in Awake; the jitter
 * decays to nothing over 0.3 seconds.
 */
using UnityEngine;

public class Shake : MonoBehaviour
{
	const float duration = 0.3f;

	public static Shake instance;

	Vector3 rest;
	float amount;
	float time;

	void Awake()
	{
		instance = this;
		rest = transform.localPosition;
	}

	public void DoShake(float _amount)
	{
		amount = _amount;
		// A new call restarts the decay at full strength and replaces any shake in progress.
		time = duration;
	}

	void LateUpdate()
	{
		if(time <= 0) return;
		time -= Time.deltaTime;
		// The offset shrinks linearly with the remaining time; the frame where time runs out snaps
		// back to rest.
		transform.localPosition = rest + (time > 0 ? (Vector3)Random.insideUnitCircle * amount * time / duration : Vector3.zero);
	}
}
