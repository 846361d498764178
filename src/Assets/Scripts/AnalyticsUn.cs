/*
 * Keeps usage counters in SaveCentral. Each event adds to a "d_" counter for the current day and,
 * unless told otherwise, to a "t_" running total. CheckDaily zeroes the daily counters once a new
 * day begins and bumps dayCount. CheckMinutes turns accumulated frame time into whole-minute
 * counts under "time".
 */
using System;

public static class AnalyticsUn {
	static readonly string[] daily = { "games", "unlocks", "time", "videos", "money", "shares", "purchases" };
	static float seconds;

	public static void Initialize () {
		PrefLong initDate = SaveCentral.GetPref("initDate") as PrefLong;
		// Stamped only while the stored value is negative, so later calls keep the first time.
		if (initDate.content < 0) initDate.SetValue(GiftSystem.NowSeconds());
	}

	public static int NowDay () {
		// Whole days since 1970 by the local clock; 1.5 days after the epoch gives 1.
		return (int)(DateTime.Now - new DateTime(1970, 1, 1)).TotalDays;
	}

	// adds to the d_ counter of today and, when there is one, to the t_ total
	public static void Count (string _name, int _qty = 1, bool _total = true) {
		SaveCentral.SetInt("d_" + _name, SaveCentral.GetInt("d_" + _name) + _qty, true);
		if (_total) SaveCentral.SetInt("t_" + _name, SaveCentral.GetInt("t_" + _name) + _qty, true);
	}

	public static void GetMoney (int _coins) {
		Count("money", _coins);
	}

	public static void EndGame (int _score, int _coins, int _seconds) {
		// Games and new unlocks go to the daily counter only, with no running total.
		Count("games", 1, false);
	}

	public static void OpenEgg (int _pet, bool _new, bool _paid) {
		if (_new) Count("unlocks", 1, false);
	}

	public static void Share (int _pet, int _location) {
		Count("shares");
	}

	public static void CheckMinutes (float _delta) {
		seconds += _delta;
		if (seconds >= 60) {
			// Subtracting keeps the overshoot, so 59.5 s plus a 1 s frame counts one minute and
			// leaves 0.5 s toward the next.
			seconds -= 60;
			Count("time");
		}
	}

	public static void CheckDaily () {
		int now = NowDay();
		// Nothing happens unless the day number has grown past the stored one, so a clock set
		// backwards resets nothing.
		if (now <= SaveCentral.GetInt("lastDay")) return;
		// Only the names listed in daily are zeroed; any other "d_" counter keeps growing.
		for (int i = 0; i < daily.Length; i++) SaveCentral.SetInt("d_" + daily[i], 0, true);
		SaveCentral.SetInt("dayCount", SaveCentral.GetInt("dayCount") + 1, true);
		SaveCentral.SetInt("lastDay", now, true);
	}
}
