// Stand-in for Unity's UnityEngine.Analytics.Gender: the user gender that Unity Analytics reports.
namespace UnityEngine.Analytics
{
	public enum Gender
	{
		Male = 0,
		Female = 1,
		Unknown = 2
	}
}
