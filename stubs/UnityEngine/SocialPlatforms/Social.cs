// Stand-in for Unity's UnityEngine.Social: hands calls to the active social platform; with none
// active (none is built in here) a report fails.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (Active == null)
			{
				if (callback != null) { callback(false); }
				return;
			}
			Active.ReportProgress(achievementID, progress, callback);
		}
	}
}
