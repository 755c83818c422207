// Stand-in for Unity's UnityEngine.SocialPlatforms.IAchievement: an achievement's id and progress.
namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
	}
}
