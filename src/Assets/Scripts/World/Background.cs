/*
 * Drives one scenery set: it places ground, floor and sticker transforms, and scrolls them with
 * parallax layers and weather effects. Prepare records the original positions on its first call
 * and resets to them on every call. Move then shifts the pieces per step.
 */
using UnityEngine;

public class BackgroundCases {
	public int y;
	public int dy;
	public int spawn;
}

public class Background : MonoBehaviour {
	public Color backColor;

	public Sprite solid;
	public Sprite cloud;
	public Sprite spike;
	public Sprite[] breakable;
	public Sprite wink;

	public Transform floor;
	float floorOriginal;
	public Transform[] ground;
	public Transform[] stickUp;
	public Transform[] groundStickers;

	public ParallaxFX[] parallaxes;
	public ColorizeFX colorize;
	public CarryFX carry;
	public RainFX rainFX;
	public RainFX snowFX;
	public StickFX stick;

	public LightRaysFX rays;

	float[] groundPoses;
	float[] groundStickerPoses;

	public GameObject[] atmos;
	public float[] atmosFreq;

	public virtual void Move (float _x, float _y) {
		// A negative startOffset cancels vertical movement.
		if (Control.instance.startOffset < 0) _y = 0;

		for (int i = 0; i < ground.Length; i++) {
			// Ground moves 12 units per unit of _y and never drops below the play area's bottom
			// edge.
			ground[i].transform.position = new Vector3(ground[i].transform.position.x, Mathf.Clamp(ground[i].transform.position.y + _y * 12f, -Scenario.limitY, float.MaxValue), ground[i].transform.position.z);
		}

		for (int i = 0; i < groundStickers.Length; i++) {
			// Stickers slide left by _x * hDist * (0.5 / jumpTime).
			groundStickers[i].transform.position = new Vector3(groundStickers[i].transform.position.x - _x * Scenario.hDist * (0.5f / Control.jumpTime), groundStickers[i].transform.position.y, groundStickers[i].transform.position.z);
		}

		for (int i = 0; i < parallaxes.Length; i++) {
			// Scrolls the parallax layers of the scenario's current background, looping as many
			// times as this one has layers.
			Scenario.instance.background.parallaxes[i].Move(-_x);
		}

		if (carry != null) carry.Parallax(-_x);

		if (rainFX != null && rainFX.isActiveAndEnabled) rainFX.Move(_x);
		if (snowFX != null && snowFX.isActiveAndEnabled) snowFX.Move(_x);
	}

	
	
	void OnEnable () {
		if (colorize == null) Camera.main.backgroundColor = backColor;
	}

	public void LeUpdate () {
		if (rainFX != null && rainFX.isActiveAndEnabled) rainFX.LeUpdate();
		if (snowFX != null && snowFX.isActiveAndEnabled) snowFX.LeUpdate();
	}

	public virtual void Prepare (bool _game = false) {
		Camera.main.backgroundColor = backColor;

		// Captured only on the first call, so repeated Prepares restore the same layout rather
		// than piling offsets on top of each other.
		if (groundPoses == null) {
			groundPoses = new float[ground.Length];
			for (int i = 0; i < groundPoses.Length; i++) groundPoses[i] = ground[i].position.y;
			if (floor != null) floorOriginal = floor.position.y;

			groundStickerPoses = new float[groundStickers.Length];
			for (int i = 0; i < groundStickerPoses.Length; i++) groundStickerPoses[i] = groundStickers[i].position.x;
		}

		for (int i = 0; i < stickUp.Length; i++) {
			stickUp[i].transform.position = new Vector3(stickUp[i].transform.position.x, Scenario.limitY, stickUp[i].transform.position.z);
		}

		for (int i = 0; i < parallaxes.Length; i++) {
			parallaxes[i].Setup();
		}

		// Places the floor relative to the bottom limit. The grounds then shift by the floor's
		// displacement from its original height.
		if (floor != null) floor.transform.position = new Vector3(0, -Scenario.limitY + (Scenario.playOffset - Scenario.vDist));
		if (rays != null) rays.Prepare();

		for (int i = 0; i < ground.Length; i++) {
			ground[i].transform.position = new Vector3(ground[i].transform.position.x, groundPoses[i] + (floor != null ? floor.position.y - floorOriginal : 0), ground[i].transform.position.z);
		}

		for (int i = 0; i < groundStickers.Length; i++) {
			groundStickers[i].transform.position = new Vector3(groundStickerPoses[i], groundStickers[i].transform.position.y, groundStickers[i].transform.position.z);
		}

		if (colorize != null) colorize.Prepare(_game);

		if (stick != null) stick.Setup();

		for (int i = 0; i < atmos.Length; i++) {
			// Each atmosphere object appears with probability atmosFreq[i].
			atmos[i].SetActive(Random.value < atmosFreq[i]);
		}

		// Light rays show only during gameplay.
		if (rays != null) rays.gameObject.SetActive(_game);
	}
}
