// Stand-in for Unity's UnityEngine.SocialPlatforms.IAchievement: the type of the achievements handed back when they are loaded.
namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement { }
}
