using UnityEngine;

// Sticks its object to the bottom (or top) edge of the play area.
public class StickFX : MonoBehaviour {
	public bool top;

	public void Setup () {
		transform.position = new Vector3(transform.position.x, top ? Scenario.limitY : -Scenario.limitY, transform.position.z);
	}
}
