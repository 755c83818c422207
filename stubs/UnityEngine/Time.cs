// Stand-in for Unity's UnityEngine.Time: the clock that the EngineHost's frames advance.
namespace UnityEngine
{
	public class Time
	{
		internal static float s_Time, s_DeltaTime, s_UnscaledTime, s_UnscaledDeltaTime, s_LevelLoadTime;
		internal static int s_FrameCount;
		static float s_TimeScale = 1f, s_FixedDeltaTime = 0.02f;

		public static float time { get { return s_Time; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float unscaledTime { get { return s_UnscaledTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = value; } }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value; } }
		public static int frameCount { get { return s_FrameCount; } }
		public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }
		/// <summary>
		/// The sum of the frame times here, whereas Unity's keeps counting real time, also within a
		/// frame.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_UnscaledTime; } }

		internal static void BeginFrame(float dt)
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = dt;
			s_UnscaledTime += dt;
			// Unity caps deltaTime at maximumDeltaTime, but this stub does not.
			s_DeltaTime = dt * s_TimeScale;
			s_Time += s_DeltaTime;
		}

		internal static void Reset()
		{
			s_Time = s_DeltaTime = s_UnscaledTime = s_UnscaledDeltaTime = s_LevelLoadTime = 0f;
			s_FrameCount = 0;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
			maximumDeltaTime = 0.3333333f;
		}
	}
}
