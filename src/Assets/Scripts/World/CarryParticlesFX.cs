/*
 * Doubles the particle playback speed while the character is jumping.
 */
using UnityEngine;

public class CarryParticlesFX : MonoBehaviour {
	public ParticleSystem[] ps;

	void Update () {
		for (int i = 0; i < ps.Length; i++) {
			ps[i].playbackSpeed = (Control.instance.jumping) ? 2 : 1;
		}
	}
}
