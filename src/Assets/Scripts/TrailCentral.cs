/*
 * Keeps a pool of five trail sprites, created on the first Update. Each Trail call places one at a
 * position, mirrored for the side, with a texture chosen from the current background. Update
 * advances each active trail's timer, which drives two shader progress values and the sorting
 * order, and returns the trail to the pool after two seconds. Move shifts active trails with the
 * scenery and drops any that fall below the play area.
 */
using UnityEngine;

public class TrailCentral : MonoBehaviour {

	public static TrailCentral instance;
	public GameObject trailObject;
	private GameObject[] trailGOs;
	private MeshRenderer[] trailRends;
	private float[] trailTimes;
	public Texture[] sprites;

	/// <summary>
	/// pastSwitch holds the last side passed to Trail; switcher toggles when the same side arrives
	/// twice in a row.
	/// </summary>
	private bool switcher = false;
	private bool pastSwitch = false;
	private const float trailTimeMax = 2f;

	/// <summary>
	/// Maps background ids to indices into sprites; unlisted backgrounds use 0.
	/// </summary>
	private int spriteIndex {
		get {
			int result = 0;

			switch (Scenario.instance.selectedBackground) {
			case 16:
				result = 4;
				break;
			case 22:
				result = 4;
				break;
			case 3:
				result = 10;
				break;
			case 9:
				result = 4;
				break;
			case 10:
				result = 2;
				break;
			case 11:
				result = 1;
				break;
			case 12:
			case 13:
			case 21:
				result = 3;
				break;
			case 4:
				result = 7;
				break;
			case 7:
				result = 9;
				break;
			case 14:
				result = 5;
				break;
			case 17:
				result = 6;
				break;
			case 19:
				result = 8;
				break;
			case 1:
				result = 11;
				break;
			case 23:
			case 24:
			case 25:
				result = 12;
				break;
			}

			return result;
		}
	}

	public void Initialize() {
		// The static instance is set here, so it stays null until the first Update.
		instance = this;

		int trailTotal = 5;
		trailGOs = new GameObject[trailTotal];
		trailTimes = new float[trailTotal];
		trailRends = new MeshRenderer[trailTotal];
		for (int i = 0; i < trailTotal; i++) {
			trailGOs[i] = Instantiate(trailObject);
			trailGOs[i].SetActive(false);
			trailGOs[i].transform.SetParent(this.transform);
			trailGOs[i].transform.localPosition = Vector3.zero;
			trailRends[i] = trailGOs[i].GetComponent<MeshRenderer>();
			// Progress values start at 0, and the same reset is applied whenever a trail returns
			// to the pool.
			trailRends[i].material.SetFloat("_Progress", 0f);
			trailRends[i].material.SetFloat("_Progress2", 0f);
			trailTimes[i] = 0f;
		}
	}

	public void Trail(Step _step, bool _side) {
		Trail(_step.GetPos(false), _side);
	}

	public void Trail(Vector3 _pos, bool _side) {
		if (pastSwitch == _side)
			switcher = !switcher;
		else
			pastSwitch = _side;

		int targetTrail = -1;
		// Takes the first inactive trail. If all five are active, the one with the largest timer
		// (the oldest) is reused.
		for (int i = 0; i < trailGOs.Length && targetTrail < 0; i++) {
			if (!trailGOs[i].activeSelf)
				targetTrail = i;
		}
		if (targetTrail < 0)
			targetTrail = System.Array.IndexOf(trailTimes, Mathf.Max(trailTimes));

		trailTimes[targetTrail] = 0f;
		trailGOs[targetTrail].transform.position = _pos;
		trailGOs[targetTrail].transform.localScale = new Vector3(_side ? -1f : 1f, 1f, 1f);

		// The texture is assigned only when it differs from the current one.
		if (trailRends[targetTrail].material.mainTexture != sprites[spriteIndex])
			trailRends[targetTrail].material.mainTexture = sprites[spriteIndex];
	
		trailGOs[targetTrail].SetActive(true);
	}

	public void Move(float _x, float _y) {
		if (Control.instance.startOffset < 0f) {
			_y = 0f;
		}

		for (int i = 0; i < trailGOs.Length; i++) {
			// After a fail, trails stay where they are.
			if (trailGOs[i].activeSelf && !Control.instance.fail) {
				trailGOs[i].transform.position += new Vector3(_x, _y, 0f);

				if (trailGOs[i].transform.position.y < -Scenario.limitY - 3f) {
					trailGOs[i].SetActive(false);
					
					trailRends[i].material.SetFloat("_Progress", 0f);
					trailRends[i].material.SetFloat("_Progress2", 0f);
					trailGOs[i].transform.localPosition = Vector3.zero;
				}
			}
		}
	}

	public void Update() {
		if (trailGOs == null)
			Initialize();

		for (int i = 0; i < trailGOs.Length; i++) {
			if (trailGOs[i].activeSelf) {
				trailTimes[i] += Time.deltaTime;

				// Over the first 0.2 s, _Progress ramps from 0 to -0.33 and then holds, since Lerp
				// clamps. After a fail without dreamland, it keeps its current value but goes no
				// lower than -0.23.
				if (!Control.instance.fail || Interface.instance.dreamland != null)
					trailRends[i].material.SetFloat("_Progress", Mathf.Lerp(0f, -0.33f, trailTimes[i] / 0.2f));
				else
					trailRends[i].material.SetFloat("_Progress", Mathf.Max(-0.23f, trailRends[i].material.GetFloat("_Progress")));
				// _Progress2 stays 0 until 0.7 s, then moves over 0.3 s toward _Progress - 0.4,
				// floored at -0.6. Example: -0.33 - 0.4 = -0.73, floored to -0.6.
				trailRends[i].material.SetFloat("_Progress2", Mathf.Lerp(0f, Mathf.Max(-0.6f, trailRends[i].material.GetFloat("_Progress") - 0.4f), (trailTimes[i] - 0.7f) / 0.3f));

				// Counts rows below the player's height: a trail one vDist below gets order 1, so
				// lower trails draw on top.
				trailRends[i].sortingOrder = Mathf.RoundToInt((trailGOs[i].transform.position.y - Scenario.playerHeight) / -Scenario.vDist);
				if (trailTimes[i] > trailTimeMax) {
					trailGOs[i].SetActive(false);

					trailRends[i].material.SetFloat("_Progress", 0f);
					trailRends[i].material.SetFloat("_Progress2", 0f);
					trailGOs[i].transform.localPosition = Vector3.zero;
				}
			}
		}
	}
}
