// Stand-in for Unity's UnityEngine.Analytics.Analytics: keeps each value it is given in Hits and
// logs it; nothing is sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		/// <summary>Every value set, in order, as "name value" (a test reads or clears it).</summary>
		public static readonly List<string> Hits = new List<string>();

		public static AnalyticsResult SetUserGender(Gender gender)
		{
			Hits.Add("userGender " + gender);
			Debug.Log("Analytics: userGender " + gender);
			return AnalyticsResult.Ok;
		}
	}
}
