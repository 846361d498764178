/*
 * Owns the registry of every pref by key. Initialize builds and preloads the prefs; typed getters
 * and setters cast the entry found by key; Save flushes deferred writes; GetAllString serialises
 * everything for the cloud. Merge walks the cloud save text as key/value line pairs and hands each
 * pair to the matching pref's Merge. It then advances both save counters and uploads the combined
 * state through CloudSave.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SaveCentral {
	/// <summary>
	/// Filled by Initialize; every accessor indexes it directly, so a call before Initialize or
	/// with an unknown key throws.
	/// </summary>
	private static Dictionary<string, Pref> prefs;
	public static bool initialized = false;
    /// <summary>
    /// Incremental prefs compare this counter with saveCountServer during Merge to decide whether
    /// the local or the cloud total wins.
    /// </summary>
    public static PrefLong saveCount;
    public static PrefLong saveCountServer;
	public static string currentID = string.Empty;

	public static void Initialize() {
		currentID = SecPlayerPrefs.SecurePlayerPrefs.GetString("currentID", string.Empty);
		prefs = new Dictionary<string, Pref>();

        // The counters are registered like other prefs, so they are serialised and merged too:
        // saveCount as Local, saveCountServer as Server.
        saveCount = new PrefLong("saveCount", Pref.MergeType.Local, 0);
        prefs.Add("saveCount", saveCount);
        saveCountServer = new PrefLong("saveCountServer", Pref.MergeType.Server, 0);
        prefs.Add("saveCountServer", saveCountServer);

		// GameInitialize must come before CheckValuesEnd, which reads petUnl, character and
		// prevCharacter.
		GameInitialize();
		CheckValuesEnd();
		initialized = true;

		if (Purchases.instance != null)
			Purchases.instance.Recheck();
		CloudSave.Init();
	}

	private static void GameInitialize() {
		// Preloaded prefs read storage in their constructors; Dictionary.Add throws on a repeated
		// key.
		prefs.Add("version", new PrefInt("version", Pref.MergeType.Greater, 1));
		prefs.Add("games", new PrefInt("games", Pref.MergeType.Incremental, 0, true));
        prefs.Add("record", new PrefInt("record", Pref.MergeType.Greater, 0, true));
        prefs.Add("last", new PrefInt("last", Pref.MergeType.Local, 0, true));
		prefs.Add("average", new PrefFloat("average", Pref.MergeType.Incremental, 0, true));
        prefs.Add("coins", new PrefInt("coins", Pref.MergeType.Incremental, 0, true));
        prefs.Add("character", new PrefInt("character", Pref.MergeType.Local, 24, true));
        prefs.Add("hasPinata", new PrefBool("hasPinata", Pref.MergeType.Local, false, true));
        // preferences
        prefs.Add("doTutorial", new PrefBool("doTutorial", Pref.MergeType.Local, true, true));
        // The length of petUnl follows the number of character prefabs, so
        // Scenario.instance.control must exist before Initialize.
        prefs.Add("petUnl", new PrefIntArray("petUnl", Pref.MergeType.Greater, -1, Scenario.instance.control.characterPrefabs.Length, true));
        prefs.Add("pickedCharacter", new PrefBoolArray("pickedCharacter", Pref.MergeType.Local, true, 20, false));
        prefs.Add("currentQuest", new PrefInt("currentQuest", Pref.MergeType.Local, -1, true));
        prefs.Add("quest_recover", new PrefBool("quest_recover", Pref.MergeType.Local, false, true));
        prefs.Add("quest_collected", new PrefBool("quest_collected", Pref.MergeType.Local, true, true));
        prefs.Add("quest_id", new PrefInt("quest_id", Pref.MergeType.Local, 0, true));
        prefs.Add("quest_current", new PrefInt("quest_current", Pref.MergeType.Local, 0, true));
        // Daily reward
        prefs.Add("cycles", new PrefInt("cycles", Pref.MergeType.Local, 0, true));
        prefs.Add("cycle_date", new PrefLong("cycle_date", Pref.MergeType.Local, -1, true));
        prefs.Add("options_language", new PrefInt("options_language", Pref.MergeType.Local, -1, true));
        prefs.Add("options_sound", new PrefBool("options_sound", Pref.MergeType.Local, true, true));
        prefs.Add("options_music", new PrefBool("options_music", Pref.MergeType.Local, true, true));
		prefs.Add("options_connect", new PrefBool("options_connect", Pref.MergeType.Local, true, true));
        prefs.Add("last_unlocks", new PrefIntArray("last_unlocks", Pref.MergeType.Local, 24, 5, true));
        prefs.Add("f_unlocks", new PrefInt("f_unlocks", Pref.MergeType.Local, 0, true));
        prefs.Add("tryTime", new PrefLong("tryTime", Pref.MergeType.Local, 0, true));
        prefs.Add("tryPoints", new PrefInt("tryPoints", Pref.MergeType.Local, 0, true));
        prefs.Add("prevCharacter", new PrefInt("prevCharacter", Pref.MergeType.Local, 24, true));
        prefs.Add("initDate", new PrefLong("initDate", Pref.MergeType.Local, -1, true));
        prefs.Add("totalPinatas", new PrefInt("totalPinatas", Pref.MergeType.Incremental, 0, true));
        prefs.Add("totalMiimolands", new PrefInt("totalMiimolands", Pref.MergeType.Incremental, 0, true));
        prefs.Add("sameSide", new PrefInt("sameSide", Pref.MergeType.Greater, 0, true));
        prefs.Add("randomCharacter", new PrefBool("randomCharacter", Pref.MergeType.Local, false, true));
		prefs.Add("rated", new PrefBool("rated", Pref.MergeType.Local, false, true));
		prefs.Add("beacon", new PrefString("beacon", Pref.MergeType.Local, string.Empty, true));
		prefs.Add("deer_prize", new PrefBool("deer_prize", Pref.MergeType.Greater, false, true));
		prefs.Add("treasure_prize", new PrefBool("treasure_prize", Pref.MergeType.Greater, false, true));
        prefs.Add("recordNova", new PrefInt("recordNova", Pref.MergeType.Greater, 0, true));
        prefs.Add("recordRug", new PrefInt("recordRug", Pref.MergeType.Greater, 0, true));
        prefs.Add("recordHypno", new PrefInt("recordHypno", Pref.MergeType.Greater, 0, true));
        prefs.Add("sub_record", new PrefInt("sub_record", Pref.MergeType.Greater, 0, true));
        prefs.Add("sub_recordNova", new PrefInt("sub_recordNova", Pref.MergeType.Greater, 0, true));
        prefs.Add("sub_recordRug", new PrefInt("sub_recordRug", Pref.MergeType.Greater, 0, true));
        prefs.Add("sub_recordHypno", new PrefInt("sub_recordHypno", Pref.MergeType.Greater, 0, true));
        prefs.Add("lastNova", new PrefInt("lastNova", Pref.MergeType.Greater, 0, true));
        prefs.Add("lastRug", new PrefInt("lastRug", Pref.MergeType.Greater, 0, true));
        prefs.Add("lastHypno", new PrefInt("lastHypno", Pref.MergeType.Greater, 0, true));
        prefs.Add("gamesNova", new PrefInt("gamesNova", Pref.MergeType.Incremental, 0, true));
        prefs.Add("gamesRug", new PrefInt("gamesRug", Pref.MergeType.Incremental, 0, true));
        prefs.Add("gamesHypno", new PrefInt("gamesHypno", Pref.MergeType.Incremental, 0, true));
		prefs.Add("gamesGeneral", new PrefInt("gamesGeneral", Pref.MergeType.Incremental, 0, true));
        prefs.Add("averageNova", new PrefFloat("averageNova", Pref.MergeType.Incremental, 0, true));
        prefs.Add("averageRug", new PrefFloat("averageRug", Pref.MergeType.Incremental, 0, true));
        prefs.Add("averageHypno", new PrefFloat("averageHypno", Pref.MergeType.Incremental, 0, true));
        prefs.Add("cloudSeq_miimos", new PrefInt("cloudSeq_miimos", Pref.MergeType.Local, 0, true));
        // events
        int now = AnalyticsUn.NowDay();
        // firstDay keeps the earliest day across devices and lastDay the latest; both default to
        // today.
        prefs.Add("firstDay", new PrefInt("firstDay", Pref.MergeType.Lower, now, true));
        prefs.Add("lastDay", new PrefInt("lastDay", Pref.MergeType.Greater, now, true));
        prefs.Add("dayCount", new PrefInt("dayCount", Pref.MergeType.Greater, 0, true));
        // - daily
        prefs.Add("d_games", new PrefInt("d_games", Pref.MergeType.Greater, 0, true));
        prefs.Add("d_unlocks", new PrefInt("d_unlocks", Pref.MergeType.Greater, 0, true));
        prefs.Add("d_time", new PrefInt("d_time", Pref.MergeType.Greater, 0, true));
        // - total
        prefs.Add("t_time", new PrefInt("t_time", Pref.MergeType.Incremental, 0, true));
        // - daily
        prefs.Add("d_videos", new PrefInt("d_videos", Pref.MergeType.Greater, 0, true));
        // - total
        prefs.Add("t_videos", new PrefInt("t_videos", Pref.MergeType.Incremental, 0, true));
        // - daily
        prefs.Add("d_money", new PrefInt("d_money", Pref.MergeType.Greater, 0, true));
        // - total
        prefs.Add("t_money", new PrefInt("t_money", Pref.MergeType.Incremental, 0, true));
        // - daily
        prefs.Add("d_shares", new PrefInt("d_shares", Pref.MergeType.Greater, 0, true));
        // - total
        prefs.Add("t_shares", new PrefInt("t_shares", Pref.MergeType.Incremental, 0, true));
        // - daily
        prefs.Add("d_purchases", new PrefInt("d_purchases", Pref.MergeType.Greater, 0, true));
        // - total
        prefs.Add("t_purchases", new PrefInt("t_purchases", Pref.MergeType.Incremental, 0, true));
    }

	public static Pref GetPref(string _key) {
		return prefs[_key];
	}

	public static int GetInt(string _key) {
		// The as cast yields null for another Pref type, so a wrong-type call throws
		// NullReferenceException on content.
		return (prefs[_key] as PrefInt).content;
	}

	public static int GetInt(string _key, int _index) {
		// Indexed overloads reach a single element of an array pref; the index must be within that
		// pref's length.
		return (prefs[_key] as PrefIntArray).prefs[_index].content;
	}

	/// <summary>
	/// Setters write immediately unless _deferred is set, in which case the value waits for Save.
	/// </summary>
	public static void SetInt(string _key, int _value, bool _deferred = false) {
		(prefs[_key] as PrefInt).SetValue(_value, _deferred);
	}

	public static void SetInt(string _key, int _index, int _value, bool _deferred = false) {
		(prefs[_key] as PrefIntArray).prefs[_index].SetValue(_value, _deferred);
	}

	public static float GetFloat(string _key) {
		return (prefs[_key] as PrefFloat).content;
	}

	public static void SetFloat(string _key, float _value, bool _deferred = false) {
		(prefs[_key] as PrefFloat).SetValue(_value, _deferred);
	}

	public static bool GetBool(string _key) {
		return (prefs[_key] as PrefBool).content;
	}

	public static bool GetBool(string _key, int _index) {
		return (prefs[_key] as PrefBoolArray).prefs[_index].content;
	}

	public static void SetBool(string _key, bool _value, bool _deferred = false) {
		(prefs[_key] as PrefBool).SetValue(_value, _deferred);
	}

	public static void SetBool(string _key, int _index, bool _value, bool _deferred = false) {
		(prefs[_key] as PrefBoolArray).prefs[_index].SetValue(_value, _deferred);
	}

	public static string GetString(string _key) {
		return (prefs[_key] as PrefString).content;
	}

	public static void SetString(string _key, string _value, bool _deferred = false) {
		(prefs[_key] as PrefString).SetValue(_value, _deferred);
	}

	public static bool HasKey(string _key) {
		return prefs[_key].HasKey();
	}

	public static void Save() {
		// Writes every pending deferred change; non-deferred values were already written by
		// SetValue.
		foreach (KeyValuePair<string, Pref> kv in prefs) 
			kv.Value.Save();
	}

	public static string GetAllString() {
		// Scalar prefs contribute key, newline, value, newline, so the text splits back into the
		// pairs Merge reads.
		string s = string.Empty;
		foreach (Pref pref in prefs.Values)
			s += pref.ToSaveString();
		return s;
	}
    
    private static void CheckValuesEnd() {
		// Forces entry 24 of petUnl to at least 0, and reverts character to prevCharacter if that
		// character's entry is negative.
		if (GetInt("petUnl", 24) < 0)
			SetInt("petUnl", 24, 0);
        if (GetInt("petUnl", GetInt("character")) < 0)
            SetInt("character", GetInt("prevCharacter"));
    }

    private static void Clear() {
        // Wipes storage, resets every in-memory pref, then sets petUnl entry 24 to 0 again.
        SecPlayerPrefs.SecurePlayerPrefs.DeleteAll();
        foreach (Pref pref in prefs.Values)
            pref.Erase();
		SetInt("petUnl", 24, 0);        
	}

	public static void Merge(string _id) {
		// The id is stored before the cloud data is checked, so it persists even when there is
		// nothing to merge.
		currentID = _id;
		SecPlayerPrefs.SecurePlayerPrefs.SetString("currentID", _id);
		if (CloudSave.hopSave!=null && !string.IsNullOrEmpty(CloudSave.hopSave.stringValue)) {
			string[] values = CloudSave.hopSave.stringValue.Split('\n');
			// A first line of "!" requests a full wipe instead of a merge.
			if (values[0].TrimEnd(new char[] { }) == "!")
                Clear();
            else {
                // values.Length - 1 keeps index + 1 in range and skips the empty entry after the
                // final newline: "coins\n5\n" splits into three entries, and the loop runs only
                // for index 0.
                for (int index = 0; index < values.Length - 1; )
                {
                    // TrimEnd with an empty char array trims white space, which removes a trailing
                    // \r from CRLF text.
                    string current = values[index].TrimEnd(new char[] { });
                    keyTrim kt = TrimKey(current);

                    // A known pref reports how many entries it consumed, and unknown keys skip a
                    // key and its value. Incremental results depend on whether the counter lines
                    // appear earlier in the text.
                    if (prefs.ContainsKey(kt.key))
                        index += prefs[kt.key].Merge(index, values, kt.over);
                    else
						index += 2;
                }
                // Flushes the deferred writes made by the per-pref merges.
                Save();
            }

            // Both counters end one past the larger value: local 4 and server 6 become 7 and 7,
            // written immediately.
            saveCount.SetValue((saveCountServer.content > saveCount.content ? saveCountServer.content : saveCount.content) + 1);
            saveCountServer.SetValue(saveCount.content);
        }

		if (Purchases.instance != null)
			Purchases.instance.Recheck();

		// Serialises and uploads the merged state even when there was no cloud text.
		CloudSave.hopSave.stringValue = GetAllString();
		CloudSave.Save();
		CloudSave.CheckSSFirst();
		CloudSave.SetProcessing(false, true);

		if (CloudSave.newGame && Interface.instance != null && !CloudSequencePopup.popupActive)
			Interface.instance.PrepareNewGame();
	}

    /// <summary>
    /// Holds TrimKey's result: the key without its "!" prefix and whether the prefix was present.
    /// </summary>
    public struct keyTrim {
        public string key;
        public bool over;
    }

    public static keyTrim TrimKey(string _key) {
        // "!coins" gives key "coins" with over true; "coins" stays as it is with over false.
        keyTrim kt = new keyTrim() {
            key = _key.StartsWith("!") ? _key.Substring(1) : _key,
            over = _key.StartsWith("!")
        };
        return kt;
    }
}
