/*
 * Renders the scene as plain text on a TextWriter: a dashed rule, each shown UI text as "name:
 * text", the interactable buttons on one line, the time bar as a percentage, a bordered grid of
 * what the main camera sees, then the queued host reports, and a flush. Print gathers the scene
 * objects once and hands that same list to World. ToViewport undoes the camera's roll and scales
 * by its orthographic size, and both World and ToScreen build on it.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Hop.Player
{
	// The phone's screen as text: UI texts, buttons, time bar, the world the camera sees, then what happened.
	public static class Screen
	{
		/// <summary>
		/// Each grid cell spans 1/27 of the view's width and 1/24 of its height.
		/// </summary>
		const int cols = 27, rows = 24;
		/// <summary>
		/// Looked up by lowercased name with "(Clone)" removed, so a spawned "Coin(Clone)" maps to
		/// 'o'; names not listed here stay off the grid.
		/// </summary>
		static readonly Dictionary<string, char> marks = new Dictionary<string, char>
		{
			{ "solid", '=' }, { "cloud", '~' }, { "spike", '^' }, { "break", '%' }, { "phase", ':' }, { "trap", 'T' },
			{ "heart", '+' }, { "coin", 'o' }, { "coin5", 'O' }, { "pinata", 'P' },
			{ "fireball", '*' }, { "spikeball", '#' }
		};

		public static void Print(TextWriter o)
		{
			o.WriteLine(new string('-', cols + 2));
			List<GameObject> all = EngineHost.SceneObjects();
			StringBuilder buttons = new StringBuilder();
			foreach (GameObject go in all)
			{
				if (!go.activeInHierarchy) continue;
				Text t = go.GetComponent<Text>();
				if (t != null && t.enabled && !string.IsNullOrEmpty(t.text) && t.color.a > 0f) o.WriteLine(go.name + ": " + t.text.Replace("\n", " / "));
				SpriteRenderer r = go.GetComponent<SpriteRenderer>();
				if (r != null && r.sprite != null && go.name.EndsWith("Text")) o.WriteLine(go.name + ": " + r.sprite.name);
				Button b = go.GetComponent<Button>();
				if (b != null && b.enabled && b.interactable) buttons.Append("[" + go.name + "] ");
			}
			if (buttons.Length > 0) o.WriteLine(buttons.ToString().TrimEnd());
			// For example, a time of 7.5 with maxTime 10 prints 75%, and values outside 0..maxTime
			// clamp to 0% or 100%.
			if (Interface.instance != null && Interface.instance.bar.gameObject.activeInHierarchy && Control.instance != null)
				o.WriteLine("time: " + Mathf.RoundToInt(100f * Mathf.Clamp01(Control.instance.time / Control.maxTime)) + "%");
			World(o, all);
			foreach (string r in EngineHost.TakeReports()) o.WriteLine(r);
			o.Flush();
		}

		static void World(TextWriter o, List<GameObject> all)
		{
			Camera cam = Camera.main;
			if (cam == null || !cam.gameObject.activeInHierarchy) return;
			char[,] grid = new char[rows, cols];
			for (int y = 0; y < rows; y++) for (int x = 0; x < cols; x++) grid[y, x] = ' ';
			foreach (GameObject go in all)
			{
				if (!go.activeInHierarchy) continue;
				char mark;
				if (go.GetComponent<Character>() != null) mark = '@';
				else if (go.GetComponent<SpriteRenderer>() == null || !marks.TryGetValue(go.name.Replace("(Clone)", "").Trim().ToLowerInvariant(), out mark)) continue;
				Vector3 v = ToViewport(go.transform.position);
				if (v.x < 0f || v.x >= 1f || v.y < 0f || v.y >= 1f) continue;
				// Rows are flipped because viewport y grows upward: v.y 0 gives row 23, and v.y
				// 0.5 gives row 11.
				int cx = (int)(v.x * cols), cy = rows - 1 - (int)(v.y * rows);
				// Later objects overwrite earlier ones in a cell, except that a character's '@' is
				// kept.
				if (grid[cy, cx] != '@') grid[cy, cx] = mark;
			}
			string edge = "+" + new string('-', cols) + "+";
			o.WriteLine(edge);
			for (int y = 0; y < rows; y++)
			{
				StringBuilder s = new StringBuilder("|");
				for (int x = 0; x < cols; x++) s.Append(grid[y, x]);
				o.WriteLine(s.Append('|').ToString());
			}
			o.WriteLine(edge);
		}

		// 0..1 across the main camera's orthographic view (it may be rolled, as for the upside-down pet).
		static Vector3 ToViewport(Vector3 world)
		{
			Camera cam = Camera.main;
			// Rotating by minus the roll expresses the offset in the camera's own axes.
			Vector3 d = Quaternion.Euler(0f, 0f, -cam.transform.rotation.eulerAngles.z) * (world - cam.transform.position);
			return new Vector3(0.5f + d.x / (2f * cam.orthographicSize * cam.aspect), 0.5f + d.y / (2f * cam.orthographicSize), 0f);
		}

		public static Vector3 ToScreen(Vector3 world)
		{
			Vector3 v = ToViewport(world);
			return new Vector3(v.x * UnityEngine.Screen.width, v.y * UnityEngine.Screen.height, 0f);
		}

		// The sorting order of the nearest canvas above (none: below every canvas).
		public static int CanvasOrder(Transform t)
		{
			for (; t != null; t = t.parent)
			{
				Canvas c = t.GetComponent<Canvas>();
				if (c != null) return c.sortingOrder;
			}
			return int.MinValue;
		}
	}
}
