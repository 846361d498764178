/*
 * Connects the game to Google Play Games through Unity's Social API. It signs the player in, posts
 * leaderboard scores and reports achievement progress. Initialize activates the platform and
 * authenticates. On success it sets logged, resends pending records through RecheckScores and runs
 * one queued logAction, such as a deferred leaderboard display. Each reporting method returns at
 * once while logged is false. The SaveCentral "sub_" keys hold the last score the service
 * accepted, so RecheckScores resends a record only when the local value is higher.
 */
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public static class GCenter {
	/// <summary>
	/// Becomes true after the first authentication callback, whether or not sign-in succeeded.
	/// </summary>
	public static bool ready = false;
	public static string id = null;

	public static bool logged = false;

	/// <summary>
	/// One-shot callback run after a successful sign-in, then cleared.
	/// </summary>
	public static System.Action logAction = null;
	/// <summary>
	/// Character index stored when a leaderboard request has to sign in first; the parameterless
	/// overload reads it back.
	/// </summary>
	private static int delayedCharacterLeaderboard = 0;

	private static PrefInt totalPinatas;
	private static PrefInt m_totalMiimolands;
	private static PrefInt sameSide;
	/// <summary>
	/// Progress the service last confirmed for each of the eight achievement slots. It stays null
	/// until CalcPercents first runs while logged, and that first run also loads totalPinatas and
	/// sameSide.
	/// </summary>
	private static float[] prePercents;

	public static void Toggle() {
		if (logged) {
			((PlayGamesPlatform)Social.Active).SignOut();
			logged = false;
		} else {
			Initialize();
		}
	}

	public static void Initialize() {
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();

		// ready is set and the options screen is refreshed even when sign-in fails, so UI that
		// waits on the result stops waiting.
		Social.localUser.Authenticate((success) => {
			if (success) {
				id = Social.localUser.id;
				CloudSave.Connected();

				logged = true;

				RecheckScores();
				if (logAction != null) {
					logAction();
					// Cleared after the call, so queued actions run once per successful sign-in.
					logAction = null;
				}
			}
			ready = true;

			if (Options.instance != null) {
				Interface.instance.flash.ShareVeil(false);
				Options.instance.Refresh();
			}
		});
	}

	private static void ShowLeaderboard() {
		ShowLeaderboard(delayedCharacterLeaderboard);
	}

	public static void ShowLeaderboard(int _character) {
		if (!logged) {
			Options.connect.SetValue(true, false);
			delayedCharacterLeaderboard = _character;
			// Removing before adding keeps at most one copy in the delegate, so repeated requests
			// before sign-in show the UI only once.
			logAction -= ShowLeaderboard;
			logAction += ShowLeaderboard;
			Initialize();
		} else {
			Social.ShowLeaderboardUI();
		}
	}

	public static void RecheckScores() {
		if (!logged)
			return;

		// For the three character boards and the general board, a score is sent only when the
		// local best exceeds the last accepted value. Example: sub_recordRug is 12 and prefs[17]
		// content is 15, so 15 is sent and stored on success; a second call with the same values
		// sends nothing.
		string[] boards = new string[]{
			"LEADERBOARD_ID_NOVA",
			"LEADERBOARD_ID_RUG",
			"LEADERBOARD_ID_HYPNO",
			"LEADERBOARD_ID_GENERAL"
		};

		if (SaveCentral.GetInt("sub_recordNova") < Purchases.unlocked.prefs[27].content) {
			Social.ReportScore(Purchases.unlocked.prefs[27].content, boards[0], (success) => {
				if (success)
					SaveCentral.SetInt("sub_recordNova", Purchases.unlocked.prefs[27].content, false);
			});
		}
		if (SaveCentral.GetInt("sub_recordRug") < Purchases.unlocked.prefs[17].content) {
			Social.ReportScore(Purchases.unlocked.prefs[17].content, boards[1], (success) => {
				if (success)
					SaveCentral.SetInt("sub_recordRug", Purchases.unlocked.prefs[17].content, false);
			});
		}
		if (SaveCentral.GetInt("sub_recordHypno") < Purchases.unlocked.prefs[77].content) {
			Social.ReportScore(Purchases.unlocked.prefs[77].content, boards[2], (success) => {
				if (success)
					SaveCentral.SetInt("sub_recordHypno", Purchases.unlocked.prefs[77].content, false);
			});
		}
		// The general board compares against the "record" key rather than a character pref.
		if (SaveCentral.GetInt("sub_record") < SaveCentral.GetInt("record")) {
			Social.ReportScore(SaveCentral.GetInt("record"), boards[3], (success) => {
				if (success)
					SaveCentral.SetInt("sub_record", SaveCentral.GetInt("record"), false);
			});
		}
	}

	public static void ReportScore(int _points, int _meemo) {
		// Scores below 2 are never sent.
		if (!logged || _points < 2)
			return;

		string[] boards = new string[]{
			"LEADERBOARD_ID_NOVA",
			"LEADERBOARD_ID_RUG",
			"LEADERBOARD_ID_HYPNO",
			"LEADERBOARD_ID_GENERAL"
		};

		// Character indices 27, 17 and 77 have their own boards; any other index goes to the
		// general board.
		if (_meemo == 27) {
			Social.ReportScore(_points, boards[0], (success) => {
				if (success)
					SaveCentral.SetInt("sub_recordNova", _points, false);
			});
		} else if (_meemo == 17) {
			Social.ReportScore(_points, boards[1], (success) => {
				if (success)
					SaveCentral.SetInt("sub_recordRug", _points, false);
			});
		} else if (_meemo == 77) {
			Social.ReportScore(_points, boards[2], (success) => {
				if (success)
					SaveCentral.SetInt("sub_recordHypno", _points, false);
			});
		} else {
			Social.ReportScore(_points, boards[3], (success) => {
				if (success)
					SaveCentral.SetInt("sub_record", _points, false);
			});
		}
	}

	/// <summary>
	/// Loaded lazily on first read, because Miimoland can run before CalcPercents has loaded any
	/// prefs.
	/// </summary>
	private static PrefInt totalMiimolands {
		get {
			if (m_totalMiimolands == null)
				m_totalMiimolands = SaveCentral.GetPref("totalMiimolands") as PrefInt;
			return m_totalMiimolands;
		}
	}

	/// <summary>
	/// Leaves totalPinatas unchanged and only re-reads it for achievement slot 1.
	/// </summary>
	public static void PinataOpened() {
		CalcPercents(1);
	}

	/// <summary>
	/// Keeps the longest combo seen, even while logged out. The pref is loaded here because this
	/// can run before CalcPercents.
	/// </summary>
	public static void ChainJumps(int _combo) {
		if (sameSide == null)
			sameSide = SaveCentral.GetPref("sameSide") as PrefInt;

		if (sameSide.content < _combo)
			sameSide.SetValue(_combo, false);
	}

	public static void Miimoland() {
		// The count is saved even when not logged in; CalcPercents then returns early, and a later
		// full recompute reports it.
		totalMiimolands.SetValue(totalMiimolands.content + 1, false);
		CalcPercents(2);
	}

	/// <summary>
	/// _specific selects one slot from 0 to 7, and any negative value recomputes all eight.
	/// Unselected slots stay 0, and SendAchievements skips zeros, so a specific call reports only
	/// that slot. Example: with totalPinatas at 4 and _specific 1, progress[1] is 0.4 and is sent
	/// as 40.
	/// </summary>
	public static void CalcPercents(int _specific = -1) {
		if (!logged)
			return;

		if (prePercents == null) {
			totalPinatas = SaveCentral.GetPref("totalPinatas") as PrefInt;
			sameSide = SaveCentral.GetPref("sameSide") as PrefInt;
			prePercents = new float[8];
		}

		float[] progress = new float[8];
		// Held as a float so the divisions below are not integer divisions.
		float unlockedCount = Purchases.unlockedCount;

		if (_specific == 0 || _specific < 0)
			progress[0] = Mathf.Clamp01(unlockedCount / 5f);
		if (_specific == 1 || _specific < 0)
			progress[1] = Mathf.Clamp01(totalPinatas.content / 10f);
		if (_specific == 2 || _specific < 0)
			progress[2] = Mathf.Clamp01(totalMiimolands.content / 10f);
		if (_specific == 3 || _specific < 0)
			progress[3] = Mathf.Clamp01(unlockedCount / 10f);
		if (_specific == 4 || _specific < 0)
			progress[4] = Mathf.Clamp01(Control.instance.general_bestScore.content / 100f);
		if (_specific == 5 || _specific < 0)
			progress[5] = Mathf.Clamp01(sameSide.content / 10f);
		if (_specific == 6 || _specific < 0)
			progress[6] = Mathf.Clamp01(unlockedCount / 20f);
		if (_specific == 7 || _specific < 0) {
			// Counts distinct scenario ids across characters whose unlocked pref is above 1.
			// Example: scenarios {1,2} and {2,3} give 3 distinct ids, so progress is 0.3.
			List<int> scenarios = new List<int>();
			for (int i = 0; i < Control.instance.characterPrefabs.Length; i++) {
				if (Purchases.unlocked.prefs[i].content > 1) {
					Character character = Control.instance.characterPrefabs[i].GetComponent<Character>();
					for (int j = 0; j < character.scenarios.Length; j++) {
						if (!scenarios.Contains(character.scenarios[j]))
							scenarios.Add(character.scenarios[j]);
					}
				}
			}
			progress[7] = Mathf.Clamp01(scenarios.Count / 10f);
		}

		SendAchievements(progress);
	}

	/// <summary>
	/// Sends only positive progress, and stops once the confirmed value for a slot has reached 1.
	/// </summary>
	private static void SendAchievements(float[] _progress) {
		string[] achievements = new string[]{
			"ACHIEVEMENT_ID_1",
			"ACHIEVEMENT_ID_2",
			"ACHIEVEMENT_ID_3",
			"ACHIEVEMENT_ID_4",
			"ACHIEVEMENT_ID_5",
			"ACHIEVEMENT_ID_6",
			"ACHIEVEMENT_ID_7",
			"ACHIEVEMENT_ID_8"
		};

		for (int i = 0; i < _progress.Length; i++) {
			// A copy of i, so each callback writes its own slot rather than the loop variable's
			// final value.
			int index = i;
			float prog = _progress[index];
			if (prog > 0f && prePercents[index] < 1f) {
				// Progress is sent as a percentage from 0 to 100.
				Social.ReportProgress(achievements[index], prog * 100f, (success) => {
					if (success)
						prePercents[index] = prog;
				});
			}
		}
	}
}
