/*
 * Recolours a set of mesh or sprite renderers from a flat palette table and sets the main camera's
 * background from the matching entry. The last palette chosen is kept, so SetBackgroundColor uses
 * it later.
 */
using UnityEngine;

// Palette-indexed recolouring: colors[rends.Length*palette+i] for rends[i], backColors[palette] for the camera.
public class ColorizeFX : MonoBehaviour {
	public Renderer[] rends;
	public Color[] colors;
	public Color[] backColors;
	int current;

	public void Colorize (int _palette) {
		current = _palette;
		// With 4 renderers, palette 2 reads colors[8] to colors[11].
		for (int i = 0; i < rends.Length; i++) Paint(rends[i], colors[rends.Length * _palette + i]);
	}

	// The egg's palette (Overveil.lastClouds) faded in by _alpha.
	public void ColorizeEggs (float _alpha) {
		for (int i = 0; i < rends.Length; i++) {
			Color c = colors[rends.Length * Overveil.lastClouds + i];
			// Scales the palette colour's own alpha; negative or oversized inputs are clamped to
			// 0–1.
			c.a *= Mathf.Clamp01(_alpha);
			Paint(rends[i], c);
		}
	}

	public void Prepare (bool _game = false) {
		// In game, one palette is picked at random from the current pet's list; elsewhere palette
		// 0 is used.
		Colorize(_game ? PetPalette(Control.characterIndex.content) : 0);
		SetBackgroundColor();
	}

	public void SetBackgroundColor () {
		Camera.main.backgroundColor = backColors[current];
	}

	protected int PetPalette (int _pet) {
		int[] p = Control.instance.characterPrefabs[_pet].GetComponent<Character>().colorize;
		// A pet with no palette list, or an empty one, falls back to palette 0.
		return p != null && p.Length > 0 ? p[Random.Range(0, p.Length)] : 0;
	}

	static void Paint (Renderer _r, Color _c) {
		// Mesh renderers are tinted through their material; anything else is cast to
		// SpriteRenderer.
		if (_r is MeshRenderer) (_r as MeshRenderer).material.color = _c;
		else (_r as SpriteRenderer).color = _c;
	}
}
