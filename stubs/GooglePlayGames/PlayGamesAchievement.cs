// Stand-in for Google Play Games' achievement record: the progress the local player has reported for
// one achievement, kept in memory.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesAchievement : IAchievement
	{
		public string id { get; set; }
		public double percentCompleted { get; set; }
		/// <summary>Steps reported through IncrementAchievement.</summary>
		public int currentSteps;

		public bool completed
		{
			get { return percentCompleted >= 100; }
		}

		public override string ToString()
		{
			return id + " " + percentCompleted + "% (" + currentSteps + " steps)" + (completed ? " completed" : "");
		}
	}
}
