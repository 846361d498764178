/*
 * Plays the game's start end to end through Game.Play, with an account folder, an optional player
 * name and a server address in its environment, and then reads the printed screens. ConfigServer
 * serves files from the stubs/server folder on a free loopback port for the length of a test.
 * Pointing HOP_SERVER at loopback port 9 checks offline play instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using Xunit;

namespace Hop.Tests
{
	// Online play through the start: cloud save over the account server, companion-game pets, remote config, promo codes.
	public class OnlineTests
	{
		// The config server: stubs/server served on a free loopback port for the length of a test.
		class ConfigServer : IDisposable
		{
			readonly HttpListener listener = new HttpListener();
			public readonly string url;
			public ConfigServer()
			{
				// Walks up from the test binaries' folder until it reaches one that has
				// stubs/server beneath it.
				string root = AppContext.BaseDirectory;
				while (!Directory.Exists(Path.Combine(root, "stubs", "server"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
				root = Path.Combine(root, "stubs", "server");
				// Port 0 lets the system pick a free port. That listener is stopped at once so
				// HttpListener can bind the same port.
				TcpListener free = new TcpListener(IPAddress.Loopback, 0);
				free.Start();
				url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
				free.Stop();
				listener.Prefixes.Add(url + "/");
				listener.Start();
				// The serving loop runs on a background thread. It ends when GetContext throws one
				// of the two caught exceptions, as happens once Dispose closes the listener.
				new Thread(() => {
					try {
						while (true) {
							HttpListenerContext c = listener.GetContext();
							string file = Path.Combine(root, c.Request.Url.AbsolutePath.TrimStart('/'));
							if (File.Exists(file)) { byte[] b = File.ReadAllBytes(file); c.Response.OutputStream.Write(b, 0, b.Length); }
							else c.Response.StatusCode = 404;
							c.Response.Close();
						}
					} catch (HttpListenerException) { } catch (ObjectDisposedException) { }
				}) { IsBackground = true }.Start();
			}
			public void Dispose() { listener.Close(); }
		}

		// The screens printed after each command, in order.
		static string[] Screens(string output) { return output.Split("\n> "); }
		static bool After(string output, string command, string text) { return Screens(output).Any(x => x.StartsWith(command + "\n") && x.Contains(text)); }

		static Dictionary<string, string> Env(string accounts, string player = "alice", string server = null)
		{
			// HOP_SERVER is always in the map, and a null value removes that variable for the run.
			// A null player leaves HOP_PLAYER out, so the game starts signed out.
			var env = new Dictionary<string, string> { { "HOP_ACCOUNTS", accounts }, { "HOP_SERVER", server } };
			if (player != null) env["HOP_PLAYER"] = player;
			return env;
		}

		[Fact]
		public void CloudSaveCarriesCoinsAndBestToASecondPhoneThenGivesCloudy()
		{
			string accounts = Game.NewFolder();
			// The first run only writes coins and best into the cloud under this account. The
			// second run, which gets a fresh data folder from Game.Play, must read them back from
			// the account.
			Game.Play("wait 6\nquit\n", Env(accounts), Game.Save(("coins", 300), ("record", 42)));
			string[] s = Screens(Game.Play("wait 6\nright\nright\nright\nright\nwait 4\ntap CheckUnlock\nwait 4\nquit\n", Env(accounts)));
			Assert.Contains("money: 300", s[0]);
			Assert.Contains("best: TOP: 42", s[0]);
			Assert.Contains("[CheckUnlock]", s[5]);
			Assert.Contains("namet2: Cloudy", s[7]);
		}

		/// <summary>
		/// Goes from the title into the store and drags 75 to reach the Candy entry, then taps
		/// CloudSequence and waits, which leaves the companion popup on screen.
		/// </summary>
		const string ToCandy = "wait 6\ntap GoStore\nwait 1\ndrag 75\nwait 2\ntap CloudSequence\nwait 1\n";

		[Fact]
		public void CompanionSaveUnlocksItsPetsFromTheInfoButton()
		{
			string accounts = Game.NewFolder(), data = Game.NewFolder();
			var env = Env(accounts);
			env["HOP_DATA"] = data;
			string[] s = Screens(Game.Play(ToCandy + "tap Open\nquit\n", env));
			Assert.Contains("petName: Candy", s[4]);
			Assert.Contains("no Sweet Sins save was found", s[6]);
			Assert.Contains("url: https://play.google.com/store/apps/details?id=com.fendalor.sweetsins", s[7]);
			string file = Path.Combine(accounts, "accounts.json");
			var table = JsonSerializer.Deserialize<List<Dictionary<string, string>>>(File.ReadAllText(file));
			// Writes a companion progress entry straight into the first row of the account table,
			// so the next run over the same folders finds a companion save.
			table[0]["sweetsinsprogress"] = "char1\n1\nchar2\n1\n";
			File.WriteAllText(file, JsonSerializer.Serialize(table));
			s = Screens(Game.Play(ToCandy + "tap Proceed\nwait 4\ntap Play\nwait 4\ntap Play\nwait 4\nquit\n", env));
			Assert.Contains("Rewards available!", s[6]);
			Assert.Contains("namet2: Cloudy", s[8]);
			Assert.Contains("namet2: Candy", s[10]);
			Assert.Contains("namet2: Cupcake", s[12]);
		}

		[Fact]
		public void CompanionPopupAsksToSignInWhenSignedOut()
		{
			string[] s = Screens(Game.Play(ToCandy + "tap Login\nquit\n", Env(Game.NewFolder(), null)));
			Assert.Contains("You are not signed in", s[6]);
			Assert.Contains("[Login]", s[7]);
		}

		// Three pets unlocked; the store, the options three times, then game overs with a tap on the store strip.
		static string RemoteConfig(string server)
		{
			// Eight short games, each made of two hops, a 20-second wait, a tap on the store strip
			// and key F.
			string games = string.Concat(Enumerable.Repeat("right\nright\nwait 20\ntap StoreButton\nkey F\nwait 3\n", 8));
			return Game.Play("wait 6\ntap GoStore\nwait 1\ntap GoStore\nwait 1\n" + string.Concat(Enumerable.Repeat("tap EnterOptions\ntap Store\ntap Back\n", 3)) + games + "quit\n",
				Env(Game.NewFolder(), null, server), Game.Save(("petUnl_12", 0), ("petUnl_5", 0)));
		}

		[Fact]
		public void RemoteConfigShowsStoresAndTheCodeButton()
		{
			using (ConfigServer server = new ConfigServer())
			{
				string output = RemoteConfig(server.url);
				Assert.Contains("[Code]", Screens(output)[2]);
				Assert.True(After(output, "tap Store", "url: https://shop.example/hop/plush?lang=en"));
				Assert.True(After(output, "tap StoreButton", "desc: Hop plush pets, sewn by hand"));
				Assert.True(After(output, "tap StoreButton", "url: https://shop.example/hop/plush?lang=en"));
			}
		}

		[Fact]
		public void ServerDownPlaysOfflineWithoutThem()
		{
			// With nothing served, the store shows Restore instead of Code and no shop links
			// appear, yet game over is still reached.
			string output = RemoteConfig("http://127.0.0.1:9");
			Assert.Contains("[Restore]", Screens(output)[2]);
			Assert.DoesNotContain("[Code]", output);
			Assert.DoesNotContain("shop.example", output);
			Assert.DoesNotContain("Hop plush", output);
			Assert.Contains("[CheckUnlock]", output);
		}

		[Fact]
		public void PromoCodesApplyTheirPayloadOrSayWhyNot()
		{
			using (ConfigServer server = new ConfigServer())
			{
				// coins500 pays 500 and closes the popup. The same code in capitals counts as
				// already used, SUMMER is no longer available, and nope is invalid. BESTHOP raises
				// the best to 100, and NEWPET unlocks Piggy without changing the 500 coins.
				string[] s = Screens(Game.Play("wait 6\ntap GoStore\nwait 1\ntap Code\ntype coins500\ntap Continue\ntap Code\ntype COINS500\ntap Continue\ntype SUMMER\ntap Continue\n"
					+ "type nope\ntap Continue\ntap BackButton\ntap Code\ntype BESTHOP\ntap Continue\ntap Code\ntype NEWPET\ntap Continue\nwait 4\nquit\n", Env(Game.NewFolder(), null, server.url)));
				Assert.Contains("money: 500", s[5]);
				Assert.DoesNotContain("[Continue]", s[5]);
				Assert.Contains("message: This code was already used on this device.", s[8]);
				Assert.Contains("message: This code is no longer available.", s[10]);
				Assert.Contains("message: This code is not valid.", s[12]);
				Assert.Contains("[Code]", s[13]);
				Assert.DoesNotContain("[BackButton]", s[13]);
				Assert.Contains("best: TOP: 100", s[16]);
				Assert.Contains("namet2: Piggy", s[20]);
				Assert.Contains("money: 500", s[20]);
			}
		}
	}
}
