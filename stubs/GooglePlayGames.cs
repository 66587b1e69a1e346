// Stand-in for Google Play Games, the sign-in and game service, held in memory: it signs the
// local player in, keeps each leaderboard's best score and each achievement's steps or progress,
// answers success to a signed-in player, and prints what it receives and what its screens show.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes { SuccessCached = -1, Success = 0, SignInRequired = 4 }

	public class PlayGamesClientConfiguration
	{
		public bool EmailRequested;

		public class Builder
		{
			bool email;

			public Builder RequestEmail ()
			{
				email = true;
				return this;
			}

			public PlayGamesClientConfiguration Build () => new PlayGamesClientConfiguration { EmailRequested = email };
		}
	}

	// A value below zero is one the service doesn't know.
	public class PlayerStats
	{
		public int DaysSinceLastPlayed = -1, NumberOfSessions = -1;
		public float AvgSessonLength = -1, ChurnProbability = -1;

		public bool HasDaysSinceLastPlayed () => DaysSinceLastPlayed >= 0;
		public bool HasNumberOfSessions () => NumberOfSessions >= 0;
		public bool HasAvgSessonLength () => AvgSessonLength >= 0;
		public bool HasChurnProbability () => ChurnProbability >= 0;
	}
}

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		// The account this machine signs in, and what the service knows of its play: a new player has no stats.
		public static string account = Environment.UserName + "@localhost";
		public static PlayerStats stats = new PlayerStats ();
		public bool authenticated;
		internal PlayGamesClientConfiguration config;

		public void Authenticate (Action<bool> callback)
		{
			authenticated = true;
			callback (true);
		}

		// Given only to a game whose configuration requested it.
		public string Email => authenticated && config.EmailRequested ? account : "";

		public void GetStats (Action<CommonStatusCodes, PlayerStats> callback) => callback (authenticated ? CommonStatusCodes.Success : CommonStatusCodes.SignInRequired, stats);
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		public static PlayGamesPlatform Instance;
		public readonly Dictionary<string, long> scores = new Dictionary<string, long> ();
		public readonly Dictionary<string, double> achievements = new Dictionary<string, double> ();
		PlayGamesLocalUser user = new PlayGamesLocalUser ();

		public static void InitializeInstance (PlayGamesClientConfiguration configuration) => (Instance = Instance ?? new PlayGamesPlatform ()).user.config = configuration;
		public static void Activate () => Social.Active = Instance;

		public ILocalUser localUser => user;

		public void ReportScore (long score, string board, Action<bool> callback)
		{
			if (user.authenticated) {
				scores[board] = Math.Max (score, scores.GetValueOrDefault (board, score));
				Console.WriteLine ("Play Games: score " + score + " on " + board);
			}
			callback (user.authenticated);
		}

		public void IncrementAchievement (string achievementID, int steps, Action<bool> callback) => Achieve (achievementID, achievements.GetValueOrDefault (achievementID) + steps, callback);
		public void ReportProgress (string achievementID, double progress, Action<bool> callback) => Achieve (achievementID, Math.Max (progress, achievements.GetValueOrDefault (achievementID)), callback);

		void Achieve (string achievementID, double value, Action<bool> callback)
		{
			if (user.authenticated) {
				achievements[achievementID] = value;
				Console.WriteLine ("Play Games: " + achievementID + " at " + value);
			}
			callback (user.authenticated);
		}

		public void ShowLeaderboardUI (string leaderboardId) => Console.WriteLine ("Leaderboard " + leaderboardId + ": " + (scores.TryGetValue (leaderboardId, out long best) ? "best " + best : "no scores"));
		public void ShowAchievementsUI () => Console.WriteLine ("Achievements: " + string.Join (", ", achievements.Select (p => p.Key + " " + p.Value)));
	}
}
