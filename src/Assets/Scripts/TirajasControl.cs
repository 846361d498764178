/*
 * Shows the strips after a game and animates each one's panel growing vertically. Each strip
 * decides if it shows; the control toggles the strip's parent panel and grows its Y scale over
 * 0.25 seconds.
 */
using UnityEngine;

public class TirajasControl : MonoBehaviour {
	const float appearTime = 0.25f;

	public static TirajasControl instance;
	public Tiraja[] tirajas;

	float[] m_appear;
	/// <summary>
	/// Sized on first use, because tirajas may be assigned after Awake.
	/// </summary>
	float[] appear { get { return m_appear ?? (m_appear = new float[tirajas.Length]); } }
	bool busy;

	void Awake () {
		instance = this;
	}

	// after a game: each strip decides if it shows; the first one shown so far gets the priority
	public void Trigger () {
		gameObject.SetActive(true);
		busy = true;
		int shown = 0;
		for (int i = 0; i < tirajas.Length; i++) {
			bool show = tirajas[i].Refresh(true, shown == 0);
			Show(i, show);
			// Staggers entries: the first strip shown starts at 0, the second at -0.1 and the
			// third at -0.2, so each finishes growing 0.1 s after the one before.
			if (show) appear[i] = -0.1f * shown++;
		}
		busy = false;
	}

	public void Refresh () {
		busy = true;
		for (int i = 0; i < tirajas.Length; i++) Show(i, tirajas[i].Refresh(false));
		busy = false;
	}

	public void Reappear (int _index) {
		appear[_index] = 0;
		// While a refresh loop is running, only the animation restarts; the strip is not
		// re-refreshed from inside the loop.
		if (busy) return;
		busy = true;
		Show(_index, tirajas[_index].Refresh(false));
		busy = false;
	}

	void Show (int _index, bool _show) {
		GameObject holder = tirajas[_index].transform.parent.gameObject;
		// A strip that was hidden starts growing from zero; one already visible keeps its scale.
		if (_show && !holder.activeSelf) appear[_index] = 0;
		holder.SetActive(_show);
	}

	void Update () {
		for (int i = 0; i < tirajas.Length; i++) {
			appear[i] += Time.deltaTime;
			// Panel height is appear / 0.25 clamped to 0–1, so a value of -0.1 stays flat for 0.1
			// s.
			tirajas[i].transform.parent.localScale = new Vector3(1, Mathf.Clamp01(appear[i] / appearTime), 1);
		}
	}
}
