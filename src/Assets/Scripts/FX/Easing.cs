/*
 * Easing curves mapping progress k to eased progress.
 */
using UnityEngine;

public static class Easing {
	public static class Cubic {
		public static float In (float k) { return k * k * k; }
		/// <summary>
		/// k = 0.5 gives 0.875, fast early and slow at the end.
		/// </summary>
		public static float Out (float k) { k -= 1f; return k * k * k + 1f; }
	}

	public static class Quartic {
		public static float Out (float k) { k -= 1f; return 1f - k * k * k * k; }
	}

	// Elastic out with a 0.2 period: five swings over [0,1].
	public static class Elastic5 {
		public static float Out (float k) {
			if (k <= 0f) return 0f;
			if (k >= 1f) return 1f;
			// The endpoints are pinned so the result is exactly 0 or 1 outside the open range.
			return Mathf.Pow(2f, -10f * k) * Mathf.Sin((k - 0.05f) * 2f * Mathf.PI / 0.2f) + 1f;
		}
	}
}
