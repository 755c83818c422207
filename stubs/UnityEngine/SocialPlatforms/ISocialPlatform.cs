// Stand-in for Unity's UnityEngine.SocialPlatforms.ISocialPlatform: what Social hands its calls to.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
	}
}
