// Stand-in for the Google Play Games plug-in: signs in as the player named by HOP_PLAYER (refused without it);
// scores (best per board) and achievement progress are kept in playgames.txt in the save folder; an achievement reaching 100% pops up.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		/// <summary>
		/// This Builder has no option methods, and Build returns a default configuration.
		/// </summary>
		public class Builder { public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); } }
	}
}

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		public string userName { get; private set; }
		public string id { get { return userName; } }
		public bool authenticated { get; set; }

		public void Authenticate(Action<bool> callback)
		{
			userName = Environment.GetEnvironmentVariable("HOP_PLAYER");
			authenticated = !string.IsNullOrEmpty(userName);
			if (PlayGamesPlatform.DebugLogEnabled) Debug.Log("[Play Games Plugin] sign-in " + (authenticated ? "as " + userName : "refused"));
			EngineHost.Later(() => callback(authenticated));
		}
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;
		public static bool DebugLogEnabled { get; set; }
		public ILocalUser localUser { get; } = new PlayGamesLocalUser();

		/// <summary>
		/// The configuration argument is ignored.
		/// </summary>
		public static void InitializeInstance(PlayGamesClientConfiguration config) { instance = new PlayGamesPlatform(); }

		public static PlayGamesPlatform Activate()
		{
			if (instance == null) instance = new PlayGamesPlatform();
			Social.Active = instance;
			return instance;
		}

		public void SignOut() { ((PlayGamesLocalUser)localUser).authenticated = false; }

		static string FilePath { get { return Path.Combine(EngineHost.DataFolder, "playgames.txt"); } }

		// Lines "score BOARD VALUE" and "achievement ID PERCENT".
		static Dictionary<string, double> Load()
		{
			Dictionary<string, double> d = new Dictionary<string, double>();
			if (File.Exists(FilePath))
				foreach (string line in File.ReadAllLines(FilePath)) {
					string[] p = line.Split(' ');
					d[p[0] + " " + p[1]] = double.Parse(p[2], System.Globalization.CultureInfo.InvariantCulture);
				}
			return d;
		}

		void Keep(string key, double value, Action<bool> callback)
		{
			if (!localUser.authenticated) { callback(false); return; }
			Dictionary<string, double> d = Load();
			double old;
			// Always keeps the larger value, whereas a Play Games leaderboard can be set so that
			// lower scores rank higher.
			if (!d.TryGetValue(key, out old) || value > old) d[key] = value;
			File.WriteAllLines(FilePath, d.Select(e => e.Key + " " + e.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)));
			callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback) { Keep("score " + board, score, callback); }
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			double old;
			if (localUser.authenticated && progress >= 100 && !(Load().TryGetValue("achievement " + achievementID, out old) && old >= 100)) EngineHost.Report("achievement unlocked: " + achievementID);
			Keep("achievement " + achievementID, progress, callback);
		}

		/// <summary>
		/// Lists each board's best score as reports instead of opening the plug-in's leaderboard
		/// screen.
		/// </summary>
		public void ShowLeaderboardUI()
		{
			List<string> boards = Load().Where(e => e.Key.StartsWith("score ")).Select(e => e.Key.Substring(6) + " " + e.Value).ToList();
			if (boards.Count == 0) boards.Add("no scores yet");
			foreach (string b in boards) EngineHost.Report("leaderboard: " + b);
		}
	}
}
