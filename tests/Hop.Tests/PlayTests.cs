using System.Collections.Generic;
using Xunit;

namespace Hop.Tests
{
	// The title, a run, game over, the next game, pause and the kept progress, each typed as a player would (HOP_SEED 1 gives the same tower every time).
	public class PlayTests
	{
		// Eleven safe hops on the seed's tower: a heart on the first, a coin on the ninth.
		const string Climb = "wait 5\nleft\nright\nleft\nleft\nleft\nleft\nright\nright\nleft\nleft\nleft\n";
		// The twelfth: up-left is a phasing step, up-right a cloud; the pet falls through the cloud.
		const string Fall = "right\n";

		[Fact]
		public void Start()
		{
			string s = Game.Play("wait 5\n");
			Assert.Contains("best: TOP: 0", s);
			Assert.Contains("money: 0", s);
			Assert.Contains("[GoStore]", s);
			Assert.Contains("[EnterOptions]", s);
			Assert.Contains("tutoText: tap", s);
			Assert.Contains("sound: intro", s);
			Assert.Contains("sound: music_menu", s);
			Assert.Contains("@", s);
		}

		[Fact]
		public void PlayARun()
		{
			// The leading left comes before the tower is ready and is refused, so hop n shows at
			// s[n + 1].
			string[] s = Game.Screens(Game.Play("left\n" + Climb + Fall));
			Assert.Contains("nothing to press: TouchLeft", s[0]);
			Assert.Contains("current: 0", s[1]);
			Assert.Contains("current: 1", s[2]);
			Assert.Contains("sound: heart", s[2]);
			Assert.Contains("current: 9", s[10]);
			Assert.Contains("money: 1", s[10]);
			Assert.Contains("sound: coin", s[10]);
			Assert.Contains("current: 11", s[12]);
			Assert.Contains("sound: fail", s[13]);
			Assert.Contains("sound: game_over", s[13]);
			Assert.Contains("current: 11", s[13]);
		}

		[Fact]
		public void GameOver()
		{
			object best = null, last = null, games = null, average = null;
			string[] s = Game.Screens(Game.Play(Climb + Fall + "wait 2\n", afterRun: hop =>
			{
				best = Game.Saved(hop, "record");
				last = Game.Saved(hop, "last");
				games = Game.Saved(hop, "games");
				average = Game.Saved(hop, "average");
			}));
			string end = s[s.Length - 1];
			Assert.Contains("best: TOP: 11", end);
			Assert.Contains("[CheckUnlock]", end);
			Assert.Contains("[ShowRanking]", end);
			Assert.Contains("[Tiraja_Pinata]", end);
			Assert.Equal(11, best);
			Assert.Equal(11, last);
			Assert.Equal(1, games);
			// The saved values are boxed, so Equal also pins their type: ints for the counts, a
			// float for the average.
			Assert.Equal(11f, average);
		}

		[Fact]
		public void NextGame()
		{
			string[] s = Game.Screens(Game.Play(Climb + Fall + "wait 2\ntap CheckUnlock\nwait 3\nright\nwait 20\nkey F\nwait 3\n"));
			int n = s.Length;
			// Counted from the end: n - 5 follows the wait after CheckUnlock, n - 3 the wait 20, n
			// - 1 the last wait.
			Assert.Contains("current: 0", s[n - 5]);
			Assert.Contains("time: 100%", s[n - 5]);
			Assert.Contains("sound: fail", s[n - 3]);
			Assert.Contains("current: 0", s[n - 1]);
			Assert.DoesNotContain("[CheckUnlock]", s[n - 1]);
		}

		[Fact]
		public void Pause()
		{
			string[] s = Game.Screens(Game.Play("wait 5\nleft\nright\nwait 0.25\ntap Pause\nwait 3\ntap Continue\nwait 2\nwait 20\n"));
			Assert.Contains("label: PAUSED", s[4]);
			Assert.Contains("time: 98%", s[4]);
			// Three seconds paused leave the timer where it was; Continue starts a countdown
			// rather than play.
			Assert.Contains("time: 98%", s[5]);
			Assert.Contains("count3: 3", s[6]);
			Assert.Contains("sound: count1", s[7]);
			Assert.DoesNotContain("PAUSED", s[7]);
			Assert.Contains("time: 0%", s[8]);
			Assert.Contains("sound: fail", s[8]);
		}

		[Fact]
		public void ProgressKept()
		{
			var env = new Dictionary<string, string> { { "HOP_DATA", Game.NewFolder() } };
			Game.Play(Climb + Fall + "wait 2\nquit\n", env);
			string s = Game.Play("wait 5\n", env);
			Assert.Contains("best: TOP: 11", s);
			Assert.Contains("money: 1", s);
			// After one finished game the tutorial text no longer shows.
			Assert.DoesNotContain("tutoText", s);
		}

		// HOP_SEED 5: the twelfth hop's only step is a breaking one; the thirteenth leaves it before it gives way.
		[Fact]
		public void BreakingStepAndFireballs()
		{
			var seed = new Dictionary<string, string> { { "HOP_SEED", "5" } };
			string[] s = Game.Screens(Game.Play("wait 5\nright\nleft\nleft\nleft\nleft\nleft\nright\nright\nleft\nright\nleft\nright\nright\nright\n", seed));
			Assert.Contains("current: 12", s[12]);
			Assert.Contains("current: 13", s[13]);
			Assert.Contains("sound: break", s[13]);
			Assert.Contains("current: 14", s[14]);
			Assert.DoesNotContain("game_over", string.Concat(s));

			// Ice Yeti (pet 44) plays on scenario 9: fireballs roll down from 6 points on, drawn before one hurts.
			seed["HOP_SEED"] = "3";
			s = Game.Screens(Game.Play("wait 5\nright\nright\nright\nright\nright\nright\nright\nright\nright\nright\nleft\nleft\nright\nleft\nleft\nleft\nright\n",
				seed, Game.Save(("character", 44), ("petUnl_44", 0))));
			// If no screen has the hurt sound, hurt is -1, the range is empty and the test fails;
			// a star must show after the first screen and before the hurt.
			int hurt = System.Array.FindIndex(s, x => x.Contains("sound: hurt"));
			Assert.InRange(System.Array.FindIndex(s, x => x.Contains("*")), 1, hurt - 1);
		}
	}
}
