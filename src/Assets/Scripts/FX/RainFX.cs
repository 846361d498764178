using UnityEngine;

// Rain or snow: drops fall at speed, drift against the hops, and wrap around the play area.
public class RainFX : MonoBehaviour {
	public Transform[] drops;
	public float speed = 8f;
	public float drift = 1f;

	public void Move (float _x) {
		for (int i = 0; i < drops.Length; i++) Shift(drops[i], -_x * drift, 0f);
	}

	public void LeUpdate () {
		for (int i = 0; i < drops.Length; i++) Shift(drops[i], 0f, -speed * Time.deltaTime);
	}

	void Shift (Transform _d, float _dx, float _dy) {
		Vector3 p = _d.localPosition + new Vector3(_dx, _dy, 0f);
		p.x = Mathf.Repeat(p.x + Scenario.limitX, 2f * Scenario.limitX) - Scenario.limitX;
		p.y = Mathf.Repeat(p.y + Scenario.limitY, 2f * Scenario.limitY) - Scenario.limitY;
		_d.localPosition = p;
	}
}
