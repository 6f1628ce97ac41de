// Part of the Unity engine stand-in: Social and UnityEngine.SocialPlatforms, with only what src/GameCenter.cs
// calls. A local social platform: Social.localUser.Authenticate signs in a local player, ReportProgress keeps
// achievements in memory (progress only rises, 100 = completed), LoadAchievements returns them. Callbacks are
// invoked at once. Social.Reset (internal) lets the engine's test reset start clean.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Unity's ILocalUser also extends IUserProfile and adds friends, LoadFriends and a second
	/// Authenticate overload; this stub keeps only these members.
	/// </summary>
	public interface ILocalUser
	{
		string userName { get; }
		string id { get; }
		bool authenticated { get; }
		bool underage { get; }
		void Authenticate(Action<bool> callback);
	}

	/// <summary>
	/// Unity's IAchievement also has hidden and its own ReportProgress method; here progress is
	/// reported only through Social.ReportProgress.
	/// </summary>
	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
		bool completed { get; }
		DateTime lastReportedDate { get; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public string userName { get { return authenticated ? "Local Player" : ""; } }
			public string id { get { return authenticated ? "local-player" : "0"; } }
			public bool authenticated { get; set; }
			public bool underage { get { return false; } }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				if (callback != null)
					callback(true);
			}
		}

		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed { get { return percentCompleted >= 100.0; } }
			public DateTime lastReportedDate { get; set; }
		}

		static LocalUser s_LocalUser = new LocalUser();
		static readonly List<Achievement> s_Achievements = new List<Achievement>();

		public static ILocalUser localUser { get { return s_LocalUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!s_LocalUser.authenticated || string.IsNullOrEmpty(achievementID))
			{
				if (callback != null)
					callback(false);
				return;
			}
			Achievement achievement = s_Achievements.Find(a => a.id == achievementID);
			if (achievement == null)
			{
				achievement = new Achievement { id = achievementID };
				s_Achievements.Add(achievement);
			}
			progress = Math.Min(progress, 100.0);
			if (progress > achievement.percentCompleted)
				achievement.percentCompleted = progress;
			achievement.lastReportedDate = DateTime.Now;
			if (callback != null)
				callback(true);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			IAchievement[] achievements = s_LocalUser.authenticated ? s_Achievements.ToArray() : new IAchievement[0];
			if (callback != null)
				callback(achievements);
		}

		internal static void Reset()
		{
			s_LocalUser = new LocalUser();
			s_Achievements.Clear();
		}
	}
}
