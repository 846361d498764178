/*
 * Scrolls the elements in layered groups: each layer's speed scales the delta. In auto mode it
 * drifts on its own every frame and ignores Move; Parallax is public and bypasses that check.
 */
using UnityEngine;

public class CarryFX : MonoBehaviour {
	public bool auto;
	public float autoSpeed = 0.15f;
	public float[] speeds;
	public int[] layerCount;
	public Transform[] elements;

	public void Move (float _delta) {
		if (!auto) Parallax(_delta);
	}

	void Update () {
		if (auto) Parallax(Time.deltaTime * autoSpeed);
	}

	public void Parallax (float _delta) {
		int last = 0;
		int layerIndex = 0;
		for (int i = 0; i < elements.Length; i++) {
			// Groups are consecutive: with layerCount {2, 3}, elements 0–1 use speeds[0] and
			// elements 2–4 use speeds[1].
			if (i >= last + layerCount[layerIndex]) {
				last += layerCount[layerIndex];
				layerIndex++;
			}

			elements[i].transform.position += Vector3.right * _delta * speeds[layerIndex];
		}
	}
}
