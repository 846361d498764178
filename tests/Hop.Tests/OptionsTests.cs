/*
 * Drives the options and game-over screens through Game.Play and checks what each one printed. The
 * tests cover the language, sound and music settings kept across a restart, signing in, rating,
 * credits, links out, sharing, leaderboards, achievements and scheduled notifications. Game.After
 * picks the screen that follows a given command, and Game.Last picks the final one. Some tests
 * save pets first, or fix HOP_SEED so the tower's hops are known in advance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Hop.Tests
{
	// Options, rate, credits, more games, share, leaderboards and achievements, notifications.
	public class OptionsTests
	{
		const string Start = "wait 4\n";
		const string Run = "wait 3\nleft\nleft\nwait 25\n"; // a short run, to game over

		static Dictionary<string, string> Env(params string[] kv)
		{
			var d = new Dictionary<string, string>();
			// Arguments come in name-value pairs, so their count must be even.
			for (int i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
			return d;
		}

		// Seven pets a random egg can give (more than six), none of them completing a set.
		static readonly (string, long)[] SevenPets = new[] { 2, 3, 5, 6, 10, 11, 24 }.Select(i => ("petUnl_" + i, 0L)).ToArray();

		[Fact]
		public void OptionsLanguageSoundMusicAndBack()
		{
			string data = Game.NewFolder();
			// A left while options is open leaves the score at 0 and options still shown.
			string o = Game.Play(Start + "tap EnterOptions\nleft\ntap Language1\ntap Sound\ntap Music\ntap Back\n" + Run, Env("HOP_DATA", data));
			Assert.Contains("title: OPTIONS", Game.After(o, "tap EnterOptions"));
			Assert.Contains("current: 0", Game.After(o, "left"));
			Assert.Contains("title: OPTIONS", Game.After(o, "left"));
			Assert.Contains("title: OPCIONES", Game.After(o, "tap Language1"));
			Assert.Contains("label: INICIAR SESIÓN EN GOOGLE PLAY JUEGOS", Game.After(o, "tap Language1"));
			// Once sound is off, no sound lines are printed, including during the later run.
			Assert.DoesNotContain("sound:", Game.After(o, "tap Sound"));
			string back = o.Substring(o.IndexOf("> tap Back"));
			Assert.DoesNotContain("title:", Game.After(o, "tap Back"));
			Assert.Contains("[EnterOptions]", Game.After(o, "tap Back"));
			Assert.Contains("[CheckUnlock]", Game.Last(o));
			Assert.DoesNotContain("sound:", back);

			// Second run over the same data folder: sound and music stay off until they are
			// tapped, and Spanish is still the chosen language.
			o = Game.Play(Start + "tap EnterOptions\ntap Sound\ntap Music\ntap Language0\n", Env("HOP_DATA", data));
			Assert.DoesNotContain("sound:", Game.After(o, "wait 4"));
			Assert.Contains("title: OPCIONES", Game.After(o, "tap EnterOptions"));
			Assert.Contains("sound: button", Game.After(o, "tap Sound"));
			Assert.Contains("sound: music_menu", Game.After(o, "tap Music"));
			Assert.Contains("title: OPTIONS", Game.After(o, "tap Language0"));
		}

		[Fact]
		public void SignInAndOut()
		{
			// HOP_PLAYER signs the player in at start, so the first tap signs out and the second
			// signs in again. Without it, the tap leaves the player signed out.
			string o = Game.Play(Start + "tap EnterOptions\ntap GCenterButton\ntap GCenterButton\n", Env("HOP_PLAYER", "alice"));
			Assert.Contains("label: SIGN OUT OF GOOGLE PLAY GAMES", Game.After(o, "tap EnterOptions"));
			Assert.Contains("label: SIGN IN TO GOOGLE PLAY GAMES", Game.After(o, "tap GCenterButton"));
			Assert.Contains("label: SIGN OUT OF GOOGLE PLAY GAMES", Game.Last(o));

			o = Game.Play(Start + "tap EnterOptions\ntap GCenterButton\n");
			Assert.Contains("label: SIGN IN TO GOOGLE PLAY GAMES", Game.Last(o));
		}

		[Fact]
		public void RateFromOptions()
		{
			string o = Game.Play(Start + "tap EnterOptions\ntap Rate\ntap GoRate\ntap Back\n", Env("HOP_SERVER", "http://127.0.0.1:9"));
			Assert.Contains("[GoRate]", Game.After(o, "tap Rate"));
			Assert.Contains("url: https://play.google.com/store/apps/details?id=com.example.hop", Game.After(o, "tap GoRate"));
			Assert.Contains("title: OPTIONS", Game.Last(o));
		}

		[Fact]
		public void RateAtGameOverOnce()
		{
			// The saved pets leave a random egg with pets to give. The rate popup replaces
			// CheckUnlock after the first game over and is not offered again after the second.
			string o = Game.Play(Start + Run + "tap CheckUnlock\ntap GoRate\ntap Back\n" + Run + "tap CheckUnlock\nwait 3\n",
				Env("HOP_SERVER", "http://127.0.0.1:9"), Game.Save(SevenPets));
			Assert.Contains("[GoRate]", Game.After(o, "tap CheckUnlock"));
			Assert.DoesNotContain("[CheckUnlock]", Game.After(o, "tap CheckUnlock"));
			Assert.Contains("url: https://play.google.com/store/apps/details?id=com.example.hop", Game.After(o, "tap GoRate"));
			Assert.Contains("[EnterOptions]", Game.After(o, "tap Back"));
			// Cut from the first tap Back on, so later After calls on this string see only the
			// second game.
			string second = o.Substring(o.IndexOf("> tap Back"));
			Assert.Contains("[CheckUnlock]", Game.After(second, "wait 25"));
			Assert.DoesNotContain("[GoRate]", second.Substring(second.IndexOf("> tap CheckUnlock")));
			Assert.Contains("current: 0", Game.Last(o));
		}

		[Fact]
		public void CreditsRollSkipLinksAndBack()
		{
			string o = Game.Play(Start + "tap EnterOptions\ntap Credits\ntap Skip\ntap Web\ntap NormalTwitter\ntap Back\n");
			Assert.Contains("[Skip]", Game.After(o, "tap Credits"));
			Assert.DoesNotContain("[Skip]", Game.After(o, "tap Skip"));
			Assert.Contains("url: http://www.candygame.example", Game.After(o, "tap Web"));
			Assert.Contains("url: twitter:///user?screen_name=ExampleStudioPage", Game.After(o, "tap NormalTwitter"));
			Assert.Contains("title: OPTIONS", Game.Last(o));
		}

		[Fact]
		public void MoreGames()
		{
			string o = Game.Play(Start + "tap EnterOptions\ntap Language0\ntap MoreGames\n");
			Assert.Contains("url: https://play.google.com/store/apps/developer?id=Example+Studio", Game.Last(o));
		}

		// 52 hops on the level of HOP_SEED=3 (a wait before each of two blinking steps).
		const string Hops52 = "right\nright\nright\nleft\nleft\nleft\nleft\nleft\nright\nleft\nleft\nleft\nright\nleft\nright\nright\nleft\nright\nleft\nleft\nright\nright\nright\nleft\nright\nleft\nright\nleft\nright\nleft\nleft\nleft\nright\nleft\nright\nright\nleft\nleft\nleft\nleft\nright\nleft\nright\nwait 0.2\nright\nwait 0.4\nleft\nright\nleft\nright\nleft\nleft\nleft\nleft\nleft\n";

		[Fact]
		public void ShareScoreAtGameOver()
		{
			// Here 52 is a new record, so the game-over screen offers Share3 but no ShowRanking,
			// and the share text says it is a record.
			string o = Game.Play(Start + Hops52 + "wait 30\ntap Share3\n", Env("HOP_SEED", "3"));
			Assert.Contains("current: 52", Game.Last(o));
			Assert.Contains("[Share3]", Game.After(o, "wait 30"));
			Assert.DoesNotContain("[ShowRanking]", Game.After(o, "wait 30"));
			Assert.Contains("share: I made 52 hops in Hop! That's my new record! https://play.google.com/store/apps/details?id=com.example.hop", Game.Last(o));
			Assert.Contains("share: closed", Game.Last(o));
		}

		[Fact]
		public void LeaderboardsAndAchievements()
		{
			string data = Game.NewFolder();
			var env = Env("HOP_SEED", "3", "HOP_PLAYER", "alice", "HOP_DATA", data);
			string o = Game.Play(Start + "right\nright\nright\nleft\nright\nright\nwait 25\ntap ShowRanking\ntap EnterOptions\ntap GCenterButton\n",
				env, Game.Save(SevenPets.Append(("character", 17)).Append(("petUnl_17", 0)).ToArray()));
			Assert.Contains("achievement unlocked: ACHIEVEMENT_ID_1", Game.After(o, "wait 25"));
			// Playing pet 17, the score of 5 goes to the RUG board only on this run, and the
			// player then signs out.
			Assert.Contains("leaderboard: LEADERBOARD_ID_RUG 5", Game.After(o, "tap ShowRanking"));
			Assert.DoesNotContain("LEADERBOARD_ID_GENERAL", Game.After(o, "tap ShowRanking"));
			Assert.Contains("label: SIGN IN TO GOOGLE PLAY GAMES", Game.Last(o));

			// Signing in again sends the best score that no board has yet.
			o = Game.Play("wait 10\nright\nright\nright\nwait 25\ntap ShowRanking\n", env);
			Assert.Contains("leaderboard: LEADERBOARD_ID_RUG 5", Game.Last(o));
			Assert.Contains("leaderboard: LEADERBOARD_ID_GENERAL 5", Game.Last(o));
		}

		[Fact]
		public void GiftNotifications()
		{
			string data = Game.NewFolder();
			const string gift = "notification: Your gift is ready! | Come back to Hop and open it. | in ";
			// The pinata is tapped three times. No notification is printed before the last tap,
			// and then the gift is scheduled in 180 s along with three reminders.
			string o = Game.Play(Start + Run + "tap Tiraja_Pinata\ntap Pinata\ntap Pinata\ntap Pinata\n", Env("HOP_DATA", data));
			Assert.DoesNotContain("notification:", o.Substring(0, o.LastIndexOf("> tap Pinata")));
			Assert.Contains(gift + "180 s", Game.Last(o));
			Assert.Equal(3, Game.Last(o).Split("notification: Your pets miss you!").Length - 1);
			// Each reminder (7, 14 and 28 days) has an id of its own, so none replaces another on the phone.
			Assert.Equal(3, Game.Last(o).Split('\n').Where(l => l.StartsWith("notification: Your pets miss you!")).Select(l => l.Substring(l.LastIndexOf("(id "))).Distinct().Count());

			// Starting again over the same data clears earlier notifications before scheduling the
			// gift and the reminders anew.
			o = Game.Play(Start, Env("HOP_DATA", data));
			Assert.Contains("notifications cleared\n" + gift + "1", o);
			Assert.Contains("notification: Your pets miss you!", o);
		}
	}
}
