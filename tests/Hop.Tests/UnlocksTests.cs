/*
 * Checks which pets Unlocks.pending and Unlocks.pendingSS report, given saved petUnl values, the
 * saved record and two optional cloud save fields. Each row builds a fresh save and compares
 * sorted results.
 */
using System.Linq;
using Xunit;

namespace Hop.Tests
{
	public class UnlocksTests
	{
		// pets: "pet=value" entries of petUnl (-1 locked, >= 0 unlocked; Bit/Byte hold their best score there).
		[Theory]
		[InlineData("68=250", 0, null, null, new[] { 69 })]
		[InlineData("68=249", 0, null, null, new int[0])]
		[InlineData("68=250 69=0", 0, null, null, new int[0])]
		[InlineData("69=250", 0, null, null, new[] { 70 })]
		[InlineData("", 500, null, null, new[] { 71, 72 })]
		[InlineData("71=0", 1000, null, null, new[] { 72, 73 })]
		[InlineData("42=0 43=0 44=0 45=0 46=0 47=0 48=0 49=0 50=0 51=0 52=0 53=0 54=0", 0, null, null, new[] { 41 })]
		[InlineData("42=0 43=0 44=0 45=0 46=0 47=0 48=0 49=0 50=0 51=0 52=0 53=0", 0, null, null, new int[0])]
		[InlineData("8=0 59=0", 0, null, null, new[] { 17 })]
		[InlineData("8=0", 0, null, null, new int[0])]
		[InlineData("4=0 76=0", 0, null, null, new[] { 27 })]
		[InlineData("0=0 50=0", 0, null, null, new[] { 1 })]
		[InlineData("0=0", 0, null, null, new int[0])]
		[InlineData("", 0, "record\n5\n", "", new[] { 78 })]
		[InlineData("", 0, "", "char1\n0\nchar3\n-1\nchar6\n2\n", new[] { 61, 62, 67 })]
		[InlineData("61=0 62=0 78=0", 0, "record\n5\n", "char1\n0\nchar2\n1\n", new[] { 63 })]
		public void PendingRules(string pets, int record, string hop, string ss, int[] pending)
		{
			Fresh.Save();
			// Splits an entry such as "68=250" into pet 68 with value 250.
			foreach (string p in pets.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
				SaveCentral.SetInt("petUnl", int.Parse(p.Split('=')[0]), int.Parse(p.Split('=')[1]));
			SaveCentral.SetInt("record", record);
			// A null row value leaves that cloud field unassigned.
			if (hop != null) CloudSave.hopSave = new AS_MySQLField("hopsave", hop);
			if (ss != null) CloudSave.ssSave = new AS_MySQLField("sweetsinsprogress", ss);
			// From the rows: pet 68 at 250 makes 69 pending, but 249 does not, and 69 stops being
			// pending once it is unlocked. A record of 500 adds 71 and 72. Pets 42 to 54 all
			// unlocked add 41, but one missing adds nothing. Pets 8 and 59 together add 17.
			Assert.Equal(pending, Unlocks.pending.OrderBy(i => i).ToArray());
			// pendingSS must hold exactly the pending pets from 61 to 67, plus 78.
			Assert.Equal(pending.Where(i => i >= 61 && i <= 67 || i == 78).ToArray(), Unlocks.pendingSS.OrderBy(i => i).ToArray());
		}
	}
}
