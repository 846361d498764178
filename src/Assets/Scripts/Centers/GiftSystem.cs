/*
 * Runs a timed gift cycle. Each Collect advances a cycle counter and restarts the timer, and the
 * wait for the next gift grows with the counter according to the rewards table in minutes.
 * Initialize must run first to load both prefs. DifSeconds, hasReward and TimeLeftText all derive
 * from the stored start time.
 */
using System;
using UnityEngine;

public static class GiftSystem {
	/// <summary>
	/// Wait in minutes for each cycle; counts beyond the table reuse the last entry, 360.
	/// </summary>
	private static readonly int[] rewards = new int[]{0,3,6,30,60,180,360};
	public static PrefInt cycles;
	private static PrefLong cycle_date;

    public static void Collect() {
		cycles.SetValue(cycles.content + 1, false);

		cycle_date.SetValue(NowSeconds(), false);

		QuestControl.Clear();

		NotifHH.CheckNotif(true);
	}

	public static void Initialize() {
		cycles = SaveCentral.GetPref("cycles") as PrefInt;
		cycle_date = SaveCentral.GetPref("cycle_date") as PrefLong;
		// A negative stored date means no cycle has started, so the timer starts now.
		if(cycle_date.content < 0) {
			cycle_date.SetValue(NowSeconds(), false);

			NotifHH.CheckNotif(true);
		}
	}

	public static bool hasReward {
		get {
			long seconds = DifSeconds();
			// True once the wait has fully elapsed, because DifSeconds clamps at 0.
			return seconds <= 0;
		}
	}

	private static int[] DifTime() {
		int seconds = DifSeconds();
		int[] result = new int[3];
		result[0] = seconds % 60;
		result[1] = seconds / 60 % 60;
		result[2] = seconds / 3600;
		return result;
	}

	public static string TimeLeftText() {
		int[] time = DifTime();

		// Adding one minute rounds the display up and carries into hours. Example: 1 h 59 m 30 s
		// gives 59+1 = 60 minutes, shown as "2H 00M".
		return (time[2] + (time[1] + 1) / 60).ToString("0") + "H " + ((time[1] + 1) % 60).ToString("00") + "M";
	}

    public static int DifSeconds() {
		// A clock reading earlier than the stored start pulls the start back to now, so the wait
		// is never longer than the full table value.
		if(NowSeconds() < cycle_date.content) {
			cycle_date.SetValue(NowSeconds(), false);
		}

		// Example: cycles is 2, so the wait is 6 min = 360 s; 100 s after cycle_date this returns
		// 260.
		int total = rewards[Mathf.Clamp(cycles.content, 0, rewards.Length - 1)] * 60 - (int)(NowSeconds() - cycle_date.content);
		total = Mathf.Clamp(total, 0, int.MaxValue);
		return total;
    }

    public static long NowSeconds() {
		System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		System.TimeSpan span = (System.DateTime.Now.ToUniversalTime() - epochStart);
		return (long)span.TotalSeconds;
    }
}
