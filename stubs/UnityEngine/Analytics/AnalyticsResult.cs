// Stand-in for Unity's UnityEngine.Analytics.AnalyticsResult: what an Analytics call answers.
namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok = 0
	}
}
