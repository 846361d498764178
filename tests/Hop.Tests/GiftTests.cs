/*
 * Sets the gift cycle count and the saved cycle date on a fresh save, then checks GiftSystem's
 * remaining wait and reward flag, and that collecting advances the cycle, ends the current quest
 * and survives a restart.
 */
using Xunit;

namespace Hop.Tests
{
	public class GiftTests
	{
		/// <summary>
		/// Writes cycle_date as now minus secondsAgo, so a negative secondsAgo puts the date in the
		/// future.
		/// </summary>
		static void Cycle(int cycles, long secondsAgo)
		{
			GiftSystem.cycles.SetValue(cycles);
			(SaveCentral.GetPref("cycle_date") as PrefLong).SetValue(GiftSystem.NowSeconds() - secondsAgo);
		}

		// Waits of 0, 3, 6, 30, 60, 180 and 360 minutes by cycle, the last one for every later cycle;
		// a date in the future (clock turned back) restarts the wait.
		[Theory]
		[InlineData(0, 0, 0)]
		[InlineData(1, 60, 120)]
		[InlineData(3, 29 * 60, 60)]
		[InlineData(3, 31 * 60, 0)]
		[InlineData(5, 0, 180 * 60)]
		[InlineData(9, 60, 360 * 60 - 60)]
		[InlineData(2, -5000, 360)]
		public void WaitByCycle(int cycles, long secondsAgo, int seconds)
		{
			Fresh.Save();
			Cycle(cycles, secondsAgo);
			// A one-second range absorbs a clock tick between Cycle and DifSeconds; cycle 3 with a
			// 30-minute wait, set 29 minutes ago, leaves 1800 - 1740 = 60.
			Assert.InRange(GiftSystem.DifSeconds(), seconds - 1, seconds);
			Assert.Equal(seconds == 0, GiftSystem.hasReward);
		}

		[Fact]
		public void CollectStartsTheNextCycleAndEndsTheQuest()
		{
			Fresh.Save();
			Cycle(3, 3600);
			SaveCentral.SetInt("quest_id", 2);
			SaveCentral.SetBool("quest_collected", false);
			QuestControl.Initialize();
			GiftSystem.Collect();
			Assert.Equal(4, GiftSystem.cycles.content);
			Assert.InRange(GiftSystem.DifSeconds(), 3599, 3600);
			Assert.Equal(-1, QuestControl.currentId.content);
			Assert.True(QuestControl.collected.content);
			Fresh.Reload();
			Assert.Equal(4, GiftSystem.cycles.content);
			Assert.False(GiftSystem.hasReward);
		}
	}
}
