using UnityEngine;

// Light rays: each game turns every ray to a random angle within spread degrees.
public class LightRaysFX : MonoBehaviour {
	public Transform[] rays;
	public float spread = 20f;

	public void Prepare () {
		for (int i = 0; i < rays.Length; i++) rays[i].localRotation = Quaternion.Euler(0f, 0f, Random.Range(-spread, spread));
	}
}
