/*
 * Tracks one active quest, chosen from a fixed table, with its id, progress and recover/collected
 * flags held in prefs owned by SaveCentral. SaveCentral.Initialize must therefore run before
 * Initialize. Events add progress, EndGame marks a completed quest as ready to claim, and Collect
 * or Clear close it. Each of these writes deferred values and then calls Save, which flushes them
 * through SaveCentral.Save.
 */
using UnityEngine;
using System.Collections.Generic;

public static class QuestControl {
	public static PrefBool recover;
	public static PrefBool collected;
	public static PrefInt currentId;
	public static PrefInt m_current;
	/// <summary>
	/// Keyed by id; every entry's id equals its key, and id 0 is the Letters quest, which has no
	/// target.
	/// </summary>
	private static Dictionary<int, Quest> quests;

	public enum QuestType {
		Letters,
		Hops,
		Hearts,
		Stars,
		Broken,
		Wink
	};

	public static void Initialize() {
		quests = new Dictionary<int, Quest>();
		quests.Add(0, new Quest(){id = 0, type = QuestType.Letters, keep = true});
		quests.Add(1, new Quest(){id = 1, type = QuestType.Hops, m_max = 250, keep = true});
		quests.Add(2, new Quest(){id = 2, type = QuestType.Hearts, m_max = 50, keep = true});
		quests.Add(3, new Quest(){id = 3, type = QuestType.Stars, m_max = 10, keep = true});
		quests.Add(4, new Quest(){id = 4, type = QuestType.Broken, m_max = 20, keep = true});
		quests.Add(5, new Quest(){id = 5, type = QuestType.Wink, m_max = 20, keep = true});
		currentId = SaveCentral.GetPref("currentQuest") as PrefInt;
		// Load reassigns currentId from the quest_id pref, so that pref is the one used
		// afterwards.
		Load();
	}

	public static void NewQuest() {
		// -1 marks "no quest" when quests are disabled.
		int currentType = 0;
		if (QuestEnabled()) {
			do {
				// Random.Range with ints excludes the upper bound, so ids 1 to 5 are drawn and
				// Letters is never picked; the loop redraws until the id differs from the current
				// one.
				currentType = quests[Random.Range(1, quests.Count)].id;
			} while (currentType == currentId.content);
		} else
			currentType = -1;

		recover.SetValue(false, true);
		collected.SetValue(false, true);
		currentId.SetValue(currentType, true);
		if (currentType >= 0)
			quests[currentType].NewQuest();
		m_current.SetValue(0, true);

		Save();
	}

	public static int current {
		get {
			// Requires currentId to be a key in quests; -1 would throw KeyNotFoundException.
			return quests[currentId.content].GetPoints(m_current.content);
		}
		set {
			m_current.SetValue(value, true);
		}
	}

	/// <summary>
	/// Progress counts only for an enabled, unclaimed quest of the matching type and is clamped to
	/// 0..max; at 49 of 50, an event of 3 gives 50.
	/// </summary>
	public static void Event(QuestType _type, int _qty = 1) {
		if (QuestEnabled() && !collected.content && !recover.content && !GiftSystem.hasReward
			&& _type == quests[currentId.content].type)
				current = Mathf.Clamp(current + _qty, 0, quests[currentId.content].max);		
	}

	public static void EndGame() {
		// Recover is set only when the target is met and the reward is not yet collected.
		if (QuestEnabled() && !collected.content && current >= quests[currentId.content].max)
			recover.SetValue(true, true);
		Save();
	}

	public static void Collect() {
		collected.SetValue(true, true);
		recover.SetValue(false, true);
		Tiraja_Pinata.justPickedQuest = true;
		Save();
	}

	public static void Clear() {
		collected.SetValue(true, true);
		recover.SetValue(false, true);
		currentId.SetValue(-1, true);
		Save();
	}

	public static void Save() {
		// Skips per-quest saving for ids 0 and -1; SaveCentral.Save still flushes every deferred
		// pref.
		if (QuestEnabled() && currentId.content > 0)
			quests[currentId.content].Save();
		SaveCentral.Save();
	}

	public static void Load() {
		recover = SaveCentral.GetPref("quest_recover") as PrefBool;
		collected = SaveCentral.GetPref("quest_collected") as PrefBool;
		currentId = SaveCentral.GetPref("quest_id") as PrefInt;
		m_current = SaveCentral.GetPref("quest_current") as PrefInt;
	}

	public static bool ShowLetters() {
		return !recover.content && !collected.content && currentId.content >= 0 && quests[currentId.content].type == QuestType.Letters;
	}

	public static string QuestText() {
		
		// Returns no text when there is no quest or the quest is Letters.
		if (currentId.content < 0 || quests[currentId.content].type == QuestType.Letters)
			return null;
		string text = Localization.GetText("quests", (int)quests[currentId.content].type);
		// Replaces {0} with progress such as "12/50".
		text = text.Replace("{0}", QuestControl.current.ToString() + "/" + quests[currentId.content].max.ToString());
		return text;
	}

	public static bool QuestEnabled() {
		// Quests need at least 4 daily cycles and no pending gift reward.
		return GiftSystem.cycles.content >= 4 && !GiftSystem.hasReward;
	}

	public static bool ShowDailyBannerNewGame() {
		return QuestEnabled() && !recover.content && !collected.content;
	}
}

public class Quest {
	public int id;
	public QuestControl.QuestType type;
	public bool keep;
	public int m_max;
	public int max {
		get {
			return m_max;
		}
	}

	public int GetPoints(int _currentPoints) {
		return _currentPoints;
	}
 
	public void NewQuest() {
	}

	public void Save() {
	}

	public void Load() {
	}
}
