/*
 * Retires a score marker bar once the running score equals its cursor. It spawns a particle hit
 * tinted with the label colour, and plays a sound for bars where hito is false. A cursor of -1
 * leaves the bar idle as long as the score never equals -1.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecordBar : MonoBehaviour {
	public Image label;
	public Image label2;
	public int cursor = -1;

	public GameObject barhit;
	public bool hito = false;
	public Color colorMark1;
	public Color colorMark2;

	void Update () {
		// While a hito bar is still ahead of the score, both labels use colorMark2 on the listed
		// backgrounds and colorMark1 on all others.
		if (hito && cursor > Control.instance.currentScore) {
			int selectedBackground = Scenario.instance.selectedBackground;
			bool isLight = (selectedBackground == 18 || selectedBackground == 3 || selectedBackground == 9 || selectedBackground == 19 || selectedBackground == 11 || selectedBackground == 10 || selectedBackground == 16 || selectedBackground == 22);
			label.color = isLight ? colorMark2 : colorMark1;
			label2.color = isLight ? colorMark2 : colorMark1;
		}
		if (Control.instance.currentScore == cursor) {
			// The hit spawns at the height of the bar's first child.
			GameObject hit = Instantiate(barhit, new Vector3(0, transform.GetChild(0).position.y, 0), Quaternion.identity) as GameObject;
			hit.transform.GetChild(0).GetComponent<ParticleSystem>().startColor = label.color;
			Scenario.instance.barHits.Add(hit);
			if (hito) {
			} else {
				MelvovexAudio.WEvent("record_bar", 0, 1, 1);
			}
			cursor = -1;
			// Parks the bar two units below the lower limit and removes it from the active list.
			transform.position = new Vector3(transform.position.x, -Scenario.limitY - 2, 0);
			Scenario.instance.bars.Remove(gameObject);
		}
	}
}
