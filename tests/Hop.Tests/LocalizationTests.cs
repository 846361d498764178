/*
 * Checks Localization lookups by line number and by named section, first on the shipped English
 * and Spanish texts and then on a French file written into Resources beside the test binaries.
 */
using System;
using System.IO;
using Xunit;

namespace Hop.Tests
{
	public class LocalizationTests
	{
		[Fact]
		public void ShippedTextsByNumberAndSection()
		{
			Fresh.Save();
			Assert.Equal("PLAY", Localization.GetText(1));
			Assert.Equal("Tap left or right to hop", Localization.GetText(22));
			Assert.Equal("This code is not valid.", Localization.GetText("codeerrors"));
			Assert.Equal("Pick up hearts: {0}", Localization.GetText("quests", 2));
			Assert.Equal("ERR", Localization.GetText(0));
			Assert.Equal("NOT FOUND", Localization.GetText(10000));
			Options.language.SetValue(1);
			Localization.Initialize();
			Assert.Equal("JUGAR", Localization.GetText(1));
		}

		// A language file as Resources gives it (language 3 reads L_FR): escaped line breaks, #singular|plural# pieces, sections.
		[Fact]
		public void LineBreaksPluralsAndSections()
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "L_FR.txt"), "Two\\nlines  \r\n#A pet|Pets# and #a coin|{0} coins# for #1\r\n## bonus\r\nfirst\r\nsecond\r\n");
			Fresh.Save();
			Options.language.SetValue(3);
			Localization.Initialize();
			Assert.Equal("Two\nlines", Localization.GetText(1));
			Assert.Equal("A pet and a coin for #1", Localization.GetText(2));
			Assert.Equal("Pets and {0} coins for #1", Localization.GetText(2, true));
			Assert.Equal("first", Localization.GetText("bonus"));
			Assert.Equal("second", Localization.GetText("bonus", 1));
			Assert.Equal("second", Localization.GetText(5));
		}
	}
}
