using UnityEngine;
using UnityEngine.UI;

// flash: full-screen white image; shareVeil: wait veil while sharing or away; blocker: input blocker.
public class FlashFX : MonoBehaviour {
	public Image flash;
	public GameObject shareVeil;
	public GameObject blocker;
	float time, total;

	public void Flash (float _seconds) {
		time = total = _seconds;
	}

	public void Photo () {
		Flash(0.3f);
		ShareVeil(true);
	}

	public void ShareVeil (bool _on) {
		shareVeil.SetActive(_on);
	}

	public void Blocker (bool _on) {
		blocker.SetActive(_on);
	}

	void Update () {
		time -= Time.unscaledDeltaTime;
		flash.enabled = time > 0f;
		if (flash.enabled) flash.color = new Color(1f, 1f, 1f, time / total);
	}
}
