/*
 * Runs the game end to end from text scripts of wait, tap, drag and left commands. Game.Play
 * returns the output, and Game.Screens splits it into screens that the tests check by index. Env
 * points HOP_DATA at a folder so that two runs share one save. Game.Paid lets a product's purchase
 * go through.
 */
using System.Collections.Generic;
using Xunit;

namespace Hop.Tests
{
	public class StoreTests
	{
		/// <summary>
		/// Every script starts with Open, so the store is already showing on screen 2.
		/// </summary>
		const string Open = "wait 4\ntap GoStore\nwait 2\n";

		static Dictionary<string, string> Env(string data) { return new Dictionary<string, string> { { "HOP_DATA", data } }; }

		[Fact]
		public void OpensOnTheCurrentPetAndLeaves()
		{
			// Back leaves the store. Tapping GoStore again while the store is open also leaves it,
			// as screen 7 shows the outside screen with its @ line.
			string[] s = Game.Screens(Game.Play(Open + "tap Back\nwait 1\ntap GoStore\nwait 2\ntap GoStore\nwait 1\n"));
			Assert.Contains("petName: Bunny", s[2]);
			Assert.Contains("petCount: 01/82", s[2]);
			Assert.Contains("[Play] [Share]", s[2]);
			foreach (int i in new[] { 4, 7 })
			{
				Assert.DoesNotContain("petName", s[i]);
				Assert.Contains("[GoStore]", s[i]);
				Assert.Contains("@", s[i]);
			}
			Assert.Contains("petName: Bunny", s[6]);
		}

		[Fact]
		public void BrowsingFollowsTheCentredPetAndSpringsBack()
		{
			// Each drag moves which pet is centred. The screens show a pet locked behind a cloud
			// sign-in with no price or Play, then Dragon at 2,99 € with Purchase and no Share,
			// then RANDOM PET, then a hidden ??????? pet. After the final wait the view settles on
			// Cookie.
			string[] s = Game.Screens(Game.Play(Open + "drag 3\ndrag -2\ndrag -5\nwait 1\ndrag 67\ndrag 30\nwait 2\n"));
			Assert.Contains("Sign in and save your Hop progress in the cloud to unlock this pet.", s[3]);
			Assert.DoesNotContain("[Play]", s[3]);
			Assert.DoesNotContain("price:", s[3]);
			Assert.Contains("petName: Dragon", s[4]);
			Assert.Contains("price: 2,99 €", s[4]);
			Assert.Contains("[Purchase]", s[4]);
			Assert.DoesNotContain("[Share]", s[4]);
			Assert.Contains("petName: RANDOM PET", s[6]);
			Assert.Contains("[Play]", s[6]);
			Assert.DoesNotContain("[Share]", s[6]);
			Assert.Contains("petName: ???????", s[7]);
			Assert.Contains("petName: Cookie", s[9]);
		}

		/// <summary>
		/// Centres the pet four places on and opens its link; this unlocks that pet.
		/// </summary>
		const string Follow = "drag 4\ntap UrlClick\nwait 3\n";

		[Fact]
		public void FollowingUnlocksThePetAndShowsItsPage()
		{
			// The first link opens a Facebook page and unlocks Buddy, bringing the count to 02/82.
			// One place further on, a Twitter link unlocks Chirp, bringing it to 03/82.
			string[] s = Game.Screens(Game.Play(Open + Follow + "tap Back\nwait 1\ndrag 1\ntap UrlClick\nwait 3\ntap Back\nwait 1\n"));
			Assert.Contains("url: fb://page/", s[4]);
			Assert.Contains("namet2: Buddy", s[5]);
			Assert.Contains("petCount: 02/82", s[7]);
			Assert.Contains("[Facebook]", s[7]);
			Assert.Contains("url: twitter:///user?screen_name=", s[9]);
			Assert.Contains("namet2: Chirp", s[10]);
			Assert.Contains("petCount: 03/82", s[12]);
			Assert.Contains("[Twitter]", s[12]);
		}

		[Fact]
		public void PlayChoosesThePetForTheNextRuns()
		{
			string data = Game.NewFolder();
			// Both runs use the same data folder. The second run opens on Buddy, which shows the
			// choice from the first run was saved, and after Play on RANDOM PET the store reopens
			// on that entry.
			string[] s = Game.Screens(Game.Play(Open + Follow + "tap Back\nwait 1\ntap Play\nwait 1\nleft\n", Env(data)));
			Assert.DoesNotContain("petName", s[9]);
			Assert.Contains("current: 1", s[10]);
			s = Game.Screens(Game.Play(Open + "drag -5\ntap Play\nwait 1\ntap GoStore\nwait 2\n", Env(data)));
			Assert.Contains("petName: Buddy", s[2]);
			Assert.Contains("[GoStore]", s[5]);
			Assert.Contains("petName: RANDOM PET", s[7]);
		}

		[Fact]
		public void PurchaseIsDeclinedAndRestoreFindsNothing()
		{
			// Without Game.Paid, the purchase is declined, the count stays 01/82, Purchase is
			// still offered and no money is added.
			string[] s = Game.Screens(Game.Play(Open + "drag 2\ntap Purchase\ntap Restore\nwait 1\ntap Back\n"));
			Assert.Contains("billing: payment declined for com.example.hop.pet9", s[4]);
			Assert.Contains("petCount: 01/82", s[6]);
			Assert.Contains("[Purchase]", s[6]);
			Assert.Contains("money: 0", s[7]);
		}

		[Fact]
		public void APaidPetIsUnlockedWithItsPrizeOnce()
		{
			// When the payment goes through, Deer is unlocked and Collect gives 1000 coins. The
			// later Restore leaves money at 1000, so the prize is paid only once.
			string[] s = Game.Screens(Game.Play(Open + "drag 2\ntap Purchase\nwait 4\ntap Collect\nwait 3\ntap Back\nwait 1\ntap Restore\nwait 4\ntap Back\nwait 1\n", null, Game.Paid("com.example.hop.pet9")));
			Assert.Contains("money: 0", s[3]);
			Assert.Contains("namet2: Deer", s[5]);
			Assert.Contains("coinsText: 1000", s[6]);
			Assert.Contains("petCount: 02/82", s[9]);
			Assert.Contains("[Play] [Share]", s[9]);
			Assert.DoesNotContain("[Purchase]", s[9]);
			Assert.Contains("money: 1000", s[13]);
		}

		[Fact]
		public void ShareShowsTheSheetWithThePetAndCloses()
		{
			// Game.Last takes only the final screen, which holds both share lines.
			string last = Game.Last(Game.Play(Open + "tap Share\n"));
			Assert.Contains("share: I'm Bunny. Come and hop with me!", last);
			Assert.Contains("share: closed", last);
		}
	}
}
