// Stand-in for Google Play Games' PlayGamesPlatform: signs in the local user named by the setting
// GAME_LOCAL_USER (default "player"; empty or blank makes the sign-in fail) and keeps the achievement progress
// reported in Achievements, logging each report. Nothing reaches Google; callbacks come at once.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;

		/// <summary>Every achievement reported, in the order first reported (a test reads or clears it).</summary>
		public static readonly List<PlayGamesAchievement> Achievements = new List<PlayGamesAchievement>();

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null) { instance = new PlayGamesPlatform(); }
				return instance;
			}
		}

		/// <summary>The signed-in local user, null until a sign-in succeeds.</summary>
		public string userName;

		/// <summary>Makes this platform the one that UnityEngine.Social uses.</summary>
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public void Authenticate(Action<bool> callback)
		{
			string user = Environment.GetEnvironmentVariable("GAME_LOCAL_USER") ?? "player";
			userName = user.Trim() == "" ? null : user;
			if (DebugLogEnabled) { Debug.Log("Play Games: sign-in " + (userName ?? "failed, no local user")); }
			callback(IsAuthenticated());
		}

		public bool IsAuthenticated()
		{
			return userName != null;
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback(IsAuthenticated() ? Achievements.ToArray() : null);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			PlayGamesAchievement ach = Report(achievementID);
			if (ach != null) { ach.currentSteps += steps; }
			Done(ach, callback);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			PlayGamesAchievement ach = Report(achievementID);
			// Progress never goes back.
			if (ach != null) { ach.percentCompleted = Math.Max(ach.percentCompleted, progress); }
			Done(ach, callback);
		}

		PlayGamesAchievement Report(string achievementID)
		{
			if (!IsAuthenticated()) { return null; }
			PlayGamesAchievement ach = Achievements.Find(a => a.id == achievementID);
			if (ach == null)
			{
				ach = new PlayGamesAchievement { id = achievementID };
				Achievements.Add(ach);
			}
			return ach;
		}

		static void Done(PlayGamesAchievement ach, Action<bool> callback)
		{
			Debug.Log("Play Games: achievement " + (ach != null ? ach.ToString() : "not reported, not signed in"));
			if (callback != null) { callback(ach != null); }
		}
	}
}
