// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms): the active
// platform's local user; achievements and scores reported are recorded and answered with success.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	// The user before any platform is active: there is no one to sign in.
	internal class NoLocalUser : ILocalUser
	{
		public bool authenticated
		{
			get { return false; }
		}

		public void Authenticate(Action<bool> callback)
		{
			Debug.Log("Social stand-in: no social platform active, sign-in fails");
			if (callback != null)
				callback(false);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static ILocalUser user = new NoLocalUser();

		// Test-facing records: achievement progress and scores reported, in order.
		public static readonly List<(string id, double progress)> ReportedProgress = new List<(string, double)>();
		public static readonly List<(long score, string board)> ReportedScores = new List<(long, string)>();
		public static int AchievementsUIShown { get; private set; }
		public static int LeaderboardUIShown { get; private set; }

		// A new start has no signed-in user until a platform is activated.
		internal static void Restart()
		{
			user = new NoLocalUser();
		}

		public static ILocalUser localUser
		{
			get { return user; }
			internal set { user = value ?? new NoLocalUser(); }
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			ReportedProgress.Add((achievementID, progress));
			Debug.Log("Social stand-in: achievement " + achievementID + " at " + progress + "%");
			if (callback != null)
				callback(true);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			ReportedScores.Add((score, board));
			Debug.Log("Social stand-in: score " + score + " on " + board);
			if (callback != null)
				callback(true);
		}

		public static void ShowAchievementsUI()
		{
			AchievementsUIShown++;
			Debug.Log("Social stand-in: achievements screen (" + ReportedProgress.Count + " reported)");
		}

		public static void ShowLeaderboardUI()
		{
			LeaderboardUIShown++;
			Debug.Log("Social stand-in: leaderboard screen (" + ReportedScores.Count + " scores)");
		}
	}
}
