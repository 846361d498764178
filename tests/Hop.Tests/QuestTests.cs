/*
 * Tests the daily quest flow. SavedQuest writes a fresh save that holds an uncollected hearts
 * quest and a chosen gift cycle count and cycle time, then calls QuestControl.Initialize. Each
 * test then sends events and end-of-game calls and checks the progress count, the quest text, the
 * recover and collected flags, and which quest is picked next. Fresh.Reload checks that a finished
 * quest is still there after a reload.
 */
using Xunit;

namespace Hop.Tests
{
	public class QuestTests
	{
		// A hearts quest (id 2, 50 hearts) left saved by an earlier session, with the gift cycle given.
		static void SavedQuest(int cycles, long secondsAgo)
		{
			Fresh.Save();
			GiftSystem.cycles.SetValue(cycles);
			(SaveCentral.GetPref("cycle_date") as PrefLong).SetValue(GiftSystem.NowSeconds() - secondsAgo);
			SaveCentral.SetInt("quest_id", 2);
			SaveCentral.SetBool("quest_collected", false);
			// Initialize runs last, so it starts from the values just saved.
			QuestControl.Initialize();
		}

		[Fact]
		public void ProgressCountsItsTypeUpToMaxThenWaitsForRecovery()
		{
			SavedQuest(4, 0);
			QuestControl.Event(QuestControl.QuestType.Hearts, 3);
			// This event is ignored because the quest counts hearts only, so progress stays at 3.
			QuestControl.Event(QuestControl.QuestType.Stars, 5);
			Assert.Equal(3, QuestControl.current);
			Assert.Equal("Pick up hearts: 3/50", QuestControl.QuestText());
			QuestControl.EndGame();
			Assert.False(QuestControl.recover.content);
			// 60 hearts on top of 3 is capped at the quest's 50.
			QuestControl.Event(QuestControl.QuestType.Hearts, 60);
			Assert.Equal(50, QuestControl.current);
			QuestControl.EndGame();

			// After a reload, a finished but uncollected quest comes back with recover set, and
			// the new-game banner stays hidden.
			Fresh.Reload();
			Assert.True(QuestControl.recover.content);
			Assert.Equal(50, QuestControl.current);
			Assert.False(QuestControl.ShowDailyBannerNewGame());
			QuestControl.Collect();
			Assert.True(QuestControl.collected.content);
			Assert.False(QuestControl.recover.content);
		}

		// Quests run from the fourth gift cycle on, and not while a gift waits to be opened.
		[Theory]
		[InlineData(3, 0, false)]
		[InlineData(4, 0, true)]
		[InlineData(4, 61 * 60, false)]
		public void EnabledFromFourthCycleWithoutPendingGift(int cycles, long secondsAgo, bool enabled)
		{
			SavedQuest(cycles, secondsAgo);
			// In the disabled rows, neither the event nor NewQuest takes effect, so progress stays
			// 0 and the id is not above 0.
			QuestControl.Event(QuestControl.QuestType.Hearts, 1);
			Assert.Equal(enabled ? 1 : 0, QuestControl.current);
			Assert.Equal(enabled, QuestControl.ShowDailyBannerNewGame());
			QuestControl.NewQuest();
			Assert.Equal(enabled, QuestControl.currentId.content > 0);
		}

		[Fact]
		public void NewQuestIsAnotherQuestFromScratch()
		{
			SavedQuest(4, 0);
			QuestControl.Event(QuestControl.QuestType.Hearts, 50);
			QuestControl.EndGame();
			// Over 20 rounds, each NewQuest picks an id from 1 to 5 that differs from the last
			// one, and clears progress and both flags.
			for (int i = 0; i < 20; i++)
			{
				int previous = QuestControl.currentId.content;
				QuestControl.NewQuest();
				Assert.InRange(QuestControl.currentId.content, 1, 5);
				Assert.NotEqual(previous, QuestControl.currentId.content);
				Assert.Equal(0, QuestControl.current);
				Assert.False(QuestControl.recover.content || QuestControl.collected.content);
			}
		}
	}
}
