using UnityEngine;

// A background layer that follows the hops at its own speed, wrapping every width units (0: no wrap).
public class ParallaxFX : MonoBehaviour {
	public float speed = 0.5f;
	public float width;
	Vector3 start;
	bool set;

	public void Setup () {
		if (!set) start = transform.localPosition;
		set = true;
		transform.localPosition = start;
	}

	public void Move (float _delta) {
		Vector3 p = transform.localPosition + Vector3.right * _delta * speed;
		if (width > 0f) p.x = start.x + Mathf.Repeat(p.x - start.x + width * 0.5f, width) - width * 0.5f;
		transform.localPosition = p;
	}
}
