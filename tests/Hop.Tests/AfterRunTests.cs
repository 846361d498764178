using System;
using Xunit;

namespace Hop.Tests
{
	// What the strips offer after a run, each played from the start.
	public class AfterRunTests
	{
		const string Run = "wait 4\nleft\nright\nwait 20\n", Again = "tap CheckUnlock\nwait 2\nright\nright\nwait 20\n";
		const string Hit = "tap Pinata\ntap Pinata\ntap Pinata\n";

		static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

		[Fact]
		public void DreamlandEggGivesAPetToPlay()
		{
			string o = Game.Play(Run + "tap Tiraja_Dreamland\nleft\nleft\nright\nwait 5\ntap Play\nwait 3\ntap GoStore\nwait 2\n", null, Game.Save(("coins", 150)));
			Assert.Contains("goesText: A new pet for 100 coins", Game.After(o, "wait 20"));
			Assert.Contains("[Tiraja_Dreamland]", Game.After(o, "wait 20"));
			string egg = Game.After(o, "wait 5");
			Assert.Contains("name2: NEW!", egg);
			Assert.Contains("money: 50", egg);
			string pet = egg.Substring(egg.IndexOf("namet2: ") + 8).Split('\n')[0];
			Assert.Contains("petName: " + pet, Game.Last(o));
			Assert.Contains("petCount: 02/82", Game.Last(o));
		}

		[Fact]
		public void FoundPinataBreaksPaysAndBuysAnEgg()
		{
			string o = Game.Play(Run + "tap Tiraja_Pinata\n" + Hit + "tap Collect\ntap Buy\nright\nleft\nright\nwait 5\ntap Back\n", null,
				Game.Save(("coins", 60), ("hasPinata", 1), ("cycles", 1), ("cycle_date", Now)));
			string end = Game.After(o, "wait 20");
			Assert.Contains("hit: Hit the piñata!", end);
			Assert.Contains("left: 40", end);
			Assert.Contains("[Collect]", Game.After(o, "tap Pinata", 3));
			Assert.Contains("money: 110", Game.After(o, "tap Collect"));
			Assert.Contains("[Buy]", Game.After(o, "tap Collect"));
			Assert.Contains("name2: ", Game.After(o, "wait 5"));
			Assert.Contains("money: 10", Game.After(o, "wait 5"));
			string back = Game.Last(o);
			Assert.Contains("[CheckUnlock]", back);
			Assert.Contains("left: 90", back);
			Assert.DoesNotContain("hit:", back);
		}

		[Fact]
		public void GiftOpensAsPinataThenTimerOrQuestShows()
		{
			string open = "tap Tiraja_Pinata\n" + Hit + "tap Collect\ntap Back\n";
			string o = Game.Play(Run + open);
			Assert.Contains("giftReward: Your gift is ready!", Game.After(o, "wait 20"));
			Assert.Contains("money: 30", Game.After(o, "tap Collect"));
			Assert.Contains("giftTime: 0H 0", Game.Last(o));
			Assert.DoesNotContain("[Tiraja_Pinata]", Game.Last(o));

			o = Game.Play(Run + open, null, Game.Save(("cycles", 3), ("cycle_date", Now - 1800)));
			Assert.Matches("questOngoing: .*: 0/\\d+", Game.Last(o));
		}

		[Fact]
		public void QuestGrowsWithTheRunAndPaysThroughPinata()
		{
			string o = Game.Play("wait 4\nleft\nright\nleft\nright\nwait 20\ntap Tiraja_Pinata\n" + Hit + "tap Collect\ntap Back\n", null,
				Game.Save(("cycles", 4), ("cycle_date", Now), ("quest_id", 1), ("quest_collected", 0), ("quest_current", 248)));
			Assert.Contains("questReward: Hop: 250/250", Game.After(o, "wait 20"));
			Assert.Contains("money: 100", Game.After(o, "tap Collect"));
			Assert.Contains("questAnnounceTime: ", Game.Last(o));
		}

		[Fact]
		public void VideoPaysTwentyThenWaitsAMinute()
		{
			string o = Game.Play(Run + "tap Tiraja_Publi\n" + Again + "wait 40\n" + Again, null,
				Game.Save(("petUnl_0", 0), ("petUnl_2", 0), ("petUnl_3", 0), ("petUnl_4", 0)));
			Assert.Contains("watch: WATCH A VIDEO", Game.After(o, "wait 20"));
			string paid = Game.After(o, "tap Tiraja_Publi");
			Assert.Contains("ad: rewarded video watched", paid);
			Assert.Contains("money: 20", paid);
			Assert.Contains("thanks: THANKS!", paid);
			Assert.DoesNotContain("[Tiraja_Publi]", paid);
			Assert.DoesNotContain("coins1:", Game.After(o, "wait 20", 2));
			Assert.Contains("[Tiraja_Publi]", Game.After(o, "wait 20", 3));
		}

		[Fact]
		public void TrialSpendsItsPointsThenGoesBack()
		{
			string o = Game.Play(Run + "tap Tiraja_Try\nwait 2\nright\nright\nwait 20\n" + Again + Again + Again);
			string pet = Game.After(o, "wait 20").Split("tname: ")[1].Split('\n')[0];
			Assert.Contains("tname: " + pet + "\nprice: UNAVAILABLE\ntex: Unlock this pet and get 250", Game.After(o, "wait 20", 2));
			Assert.Contains("tex: Unlock this pet and get 250", Game.After(o, "wait 20", 3));
			Assert.Contains("tex: Trial over! Unlock it and get 250", Game.After(o, "wait 20", 4));
			Assert.DoesNotContain("tex:", Game.After(o, "wait 20", 5));
			Assert.DoesNotContain(pet, Game.After(o, "wait 20", 5));
		}

		[Fact]
		public void SoldPetStaysUnpaid()
		{
			string o = Game.Play(Run + "tap buyButton\n");
			Assert.Contains("tname: I'm Deer\nprice: 1,99 €", Game.After(o, "wait 20"));
			string after = Game.Last(o);
			Assert.Contains("billing: payment declined for com.example.hop.pet9", after);
			Assert.Contains("[buyButton]", after);
			Assert.DoesNotContain("namet2:", after);
		}

		[Fact]
		public void PaidPetOnTrialPaysItsPrizeAndTheBonus()
		{
			const string run = "right\nleft\nright\nleft\nright\nwait 3\n";
			string o = Game.Play("wait 5\n" + run + "tap Tiraja_Try\nwait 3\n" + run + "wait 20\ntap buyButton\nwait 4\ntap Collect\n", null,
				Game.Paid("com.example.hop.pet74"));
			Assert.Contains("tname: I'm Dragon\nprice: 2,99 €\ntex: Unlock this pet and get 250", Game.After(o, "wait 20"));
			Assert.Contains("namet2: Dragon\nname2: NEW!", Game.After(o, "wait 4"));
			Assert.Contains("money: 1500", Game.Last(o)); // 1000 first-unlock prize, and the bonus doubled by pet 74 itself
		}

		[Fact]
		public void BestScoreWinsAPetBeforeTheNextGame()
		{
			string o = Game.Play(Run + "tap CheckUnlock\nwait 4\ntap Play\nwait 3\ntap GoStore\nwait 2\n", null, Game.Save(("record", 260)));
			Assert.Contains("namet2: Bronze\nname2: NEW!", Game.After(o, "wait 4", 2));
			Assert.Contains("petName: Bronze", Game.Last(o));
		}
	}
}
