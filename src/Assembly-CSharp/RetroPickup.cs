/*
 * Each time it is enabled, shows sprite 1 or 2 for characters 69 and 70 and sprite 0 otherwise, so
 * three sprites are needed.
 */
using UnityEngine;

public class RetroPickup : MonoBehaviour {
	public Sprite[] sprite;
	public SpriteRenderer rend;

	void OnEnable () {
		if (Control.characterIndex != null) {
			int index = 0;
			switch (Control.characterIndex.content) {
				case 69:
					index = 1;
					break;
				case 70:
					index = 2;
					break;
			}
			if (rend.sprite != sprite[index])
				rend.sprite = sprite[index];
		}
	}
}
