/*
 * Tests SaveCentral.Merge. Cloud builds an upload string from values set on one fresh save, as
 * another phone would send it. Merge feeds that string through CloudSave.hopSave into a second
 * fresh save and then restarts over the result. The tests cover the rule each pref merges by, how
 * incremental counts follow the save counters, the ! override mark on a key, and a lone ! line
 * that wipes the save.
 */
using System;
using Xunit;

namespace Hop.Tests
{
	public class MergeTests
	{
		// The save string the game uploads (SaveCentral.GetAllString) from another phone's values.
		static string Cloud(Action phone)
		{
			Fresh.Save();
			phone();
			return SaveCentral.GetAllString();
		}

		// Merges the cloud string into this phone's save, then restarts over the merged save; returns what was uploaded.
		static string Merge(string cloud)
		{
			CloudSave.hopSave = new AS_MySQLField("hopsave", cloud);
			SaveCentral.Merge("player");
			// Merge writes the merged string back into hopSave, which is what would be uploaded;
			// it has to be read before Reload sets CloudSave.hopSave to null.
			string uploaded = CloudSave.hopSave.stringValue;
			Fresh.Reload();
			return uploaded;
		}

		static int Pet(int i) { return SaveCentral.GetInt("petUnl", i); }

		[Fact]
		public void EachPrefKeepsItsMergeRule()
		{
			string cloud = Cloud(() => {
				SaveCentral.SetInt("record", 80); SaveCentral.SetInt("sameSide", 3); SaveCentral.SetInt("firstDay", 100);
				SaveCentral.SetInt("last", 7); SaveCentral.SetInt("tryPoints", 9);
				(SaveCentral.GetPref("tryTime") as PrefLong).SetValue(12345678901L);
				SaveCentral.SetBool("deer_prize", true); SaveCentral.SetBool("treasure_prize", false);
				SaveCentral.SetBool("hasPinata", true); SaveCentral.SetBool("randomCharacter", true);
				SaveCentral.SetString("beacon", "cloud");
				SaveCentral.SetInt("petUnl", 3, 0); SaveCentral.SetInt("petUnl", 7, 4);
				SaveCentral.SetBool("pickedCharacter", 2, false); SaveCentral.SetBool("pickedCharacter", 4, false);
			});
			Fresh.Save();
			SaveCentral.SetInt("record", 50); SaveCentral.SetInt("sameSide", 9); SaveCentral.SetInt("firstDay", 90);
			SaveCentral.SetInt("last", 5);
			SaveCentral.SetBool("treasure_prize", true); SaveCentral.SetBool("randomCharacter", false);
			SaveCentral.SetInt("petUnl", 5, 2); SaveCentral.SetInt("petUnl", 7, 1);
			SaveCentral.SetBool("pickedCharacter", 4, true);
			Merge(cloud);

			// record and sameSide keep the higher value (80 over 50, 9 over 3), and firstDay keeps
			// the lower (90 against 100).
			Assert.Equal(new[] { 80, 9, 90 }, new[] { SaveCentral.GetInt("record"), SaveCentral.GetInt("sameSide"), SaveCentral.GetInt("firstDay") });
			Assert.Equal(new[] { 5, 9 }, new[] { SaveCentral.GetInt("last"), SaveCentral.GetInt("tryPoints") });
			Assert.Equal(12345678901L, (SaveCentral.GetPref("tryTime") as PrefLong).content);
			// The prizes and hasPinata become true if either save has them true, but
			// randomCharacter keeps this phone's false.
			Assert.Equal(new[] { true, true, true, false }, new[] { SaveCentral.GetBool("deer_prize"), SaveCentral.GetBool("treasure_prize"), SaveCentral.GetBool("hasPinata"), SaveCentral.GetBool("randomCharacter") });
			Assert.Equal(string.Empty, SaveCentral.GetString("beacon"));
			// Pet entries are joined by index, and where both saves have one the higher value wins
			// (index 7: 4 over 1); an index neither save set reads -1.
			Assert.Equal(new[] { 0, 2, 4, -1 }, new[] { Pet(3), Pet(5), Pet(7), Pet(9) });
			// Index 4 keeps this phone's true over the cloud's false, and index 6, which neither
			// save set, reads true.
			Assert.Equal(new[] { false, true, true }, new[] { SaveCentral.GetBool("pickedCharacter", 2), SaveCentral.GetBool("pickedCharacter", 4), SaveCentral.GetBool("pickedCharacter", 6) });
		}

		// Incremental counts add what this phone earned since its last merge to the cloud's total, unless this phone has
		// saved more often than the cloud knows (then the cloud's total is already in it); the save count goes one past both.
		[Theory]
		[InlineData(-1, 2, 130, 3.75f, 3)]
		[InlineData(5, 3, 30, 1.25f, 6)]
		public void IncrementalFollowsSaveCounts(int localCount, int cloudCount, int coins, float average, long count)
		{
			string cloud = Cloud(() => {
				SaveCentral.SetInt("coins", 100); SaveCentral.SetFloat("average", 2.5f);
				SaveCentral.saveCount.SetValue(cloudCount); SaveCentral.saveCountServer.SetValue(cloudCount);
			});
			Fresh.Save();
			SaveCentral.SetInt("coins", 30); SaveCentral.SetFloat("average", 1.25f);
			// -1 leaves this phone's save count as a fresh save has it. First case: coins are 100
			// + 30 = 130, average is 2.5 + 1.25 = 3.75, and the count is 2 + 1 = 3. Second case,
			// where 5 > 3: the local 30 and 1.25 stand and the count becomes 5 + 1 = 6.
			if (localCount >= 0) SaveCentral.saveCount.SetValue(localCount);
			string uploaded = Merge(cloud);
			Assert.Equal(coins, SaveCentral.GetInt("coins"));
			Assert.Equal(average, SaveCentral.GetFloat("average"), 3);
			Assert.Equal(new[] { count, count }, new[] { SaveCentral.saveCount.content, SaveCentral.saveCountServer.content });

			// Merging back the string this phone just uploaded must not add its coins a second
			// time; only the 10 earned since are counted.
			SaveCentral.SetInt("coins", coins + 10);
			Merge(uploaded);
			Assert.Equal(coins + 10, SaveCentral.GetInt("coins"));
		}

		[Fact]
		public void OverrideMarkTakesTheCloudValue()
		{
			string cloud = Cloud(() => {
				SaveCentral.SetInt("record", 10); SaveCentral.SetInt("coins", 100); SaveCentral.SetFloat("average", 2.5f); SaveCentral.SetInt("firstDay", 90);
				SaveCentral.SetBool("deer_prize", false); SaveCentral.SetInt("last", 7); SaveCentral.SetString("beacon", "a b&c\nd");
				SaveCentral.SetInt("petUnl", 5, -1); SaveCentral.SetBool("pickedCharacter", 4, false);
			});
			// Keys sit on lines of their own, so the replace only marks key lines. The marked keys
			// take the cloud value whatever their usual rule. petUnl_5 marks only pet 5, so pet 6
			// keeps its local 3, and the unmarked firstDay still takes the lower 90.
			foreach (string key in new[] { "record", "coins", "average", "deer_prize", "last", "beacon", "petUnl_5", "pickedCharacter" })
				cloud = cloud.Replace("\n" + key + "\n", "\n!" + key + "\n");
			Fresh.Save();
			SaveCentral.SetInt("record", 50); SaveCentral.SetInt("coins", 30); SaveCentral.SetFloat("average", 1.25f); SaveCentral.SetInt("firstDay", 100);
			SaveCentral.SetBool("deer_prize", true); SaveCentral.SetInt("last", 5);
			SaveCentral.SetInt("petUnl", 5, 2); SaveCentral.SetInt("petUnl", 6, 3); SaveCentral.SetBool("pickedCharacter", 4, true);
			Merge(cloud);

			Assert.Equal(new[] { 10, 100, 7 }, new[] { SaveCentral.GetInt("record"), SaveCentral.GetInt("coins"), SaveCentral.GetInt("last") });
			Assert.Equal(2.5f, SaveCentral.GetFloat("average"), 3);
			Assert.False(SaveCentral.GetBool("deer_prize"));
			Assert.Equal("a b&c\nd", SaveCentral.GetString("beacon"));
			Assert.Equal(new[] { -1, 3, 90 }, new[] { Pet(5), Pet(6), SaveCentral.GetInt("firstDay") });
			Assert.False(SaveCentral.GetBool("pickedCharacter", 4));
		}

		[Fact]
		public void BangLineClearsTheSave()
		{
			Fresh.Save();
			SaveCentral.SetInt("coins", 30); SaveCentral.SetInt("record", 50); SaveCentral.SetInt("petUnl", 5, 2);
			SaveCentral.SetBool("deer_prize", true); SaveCentral.saveCount.SetValue(4);
			// A first line holding only ! clears this phone's save. The record line after it is
			// not applied, and the save count restarts at 1.
			Merge("!\nrecord\n99\n");
			Assert.Equal(new[] { 0, 0, -1 }, new[] { SaveCentral.GetInt("coins"), SaveCentral.GetInt("record"), Pet(5) });
			Assert.False(SaveCentral.GetBool("deer_prize"));
			Assert.Equal(1, SaveCentral.saveCount.content);
		}
	}
}
