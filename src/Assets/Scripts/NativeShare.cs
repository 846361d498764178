/*
 * Receives the end of a native share and closes the share panel.
 */
using UnityEngine;

public class NativeShare : MonoBehaviour {
	public static NativeShare instance;

	void Awake () {
		instance = this;
	}

	public void Ended () {
		Interface.instance.FinishedShare();
		Interface.instance.share.gameObject.SetActive(false);
	}
}
