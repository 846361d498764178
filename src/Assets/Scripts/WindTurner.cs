/*
 * Every 3 to 10 seconds at random, negates the local Y rotation angle, for example from 30° to
 * -30°, starting on the first frame.
 */
using UnityEngine;

public class WindTurner : MonoBehaviour {

	private float time = 0f;

    private void Update()
    {
		time -= Time.deltaTime;
		if (time < 0f) {
			time = Random.Range(3f, 10f);
			Vector3 eAng = transform.localRotation.eulerAngles;
			eAng.y *= -1f;
			transform.localRotation = Quaternion.Euler(eAng);
		}
    }
}
