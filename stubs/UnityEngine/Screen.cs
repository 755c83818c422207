// Stand-in for Unity's Screen, Resolution, QualitySettings and Cursor: settable values (1920x1080 by default); nothing is shown.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public static partial class Screen
	{
		// Unity's are read-only; here the host sets them to stand for the device.
		public static int width, height;
		public static float dpi;
		public static bool fullScreen;
		public static ScreenOrientation orientation;
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
		public static int sleepTimeout;
		static Resolution[] _resolutions;

		static Screen() { Reset(); EngineHost.Resetting += Reset; }

		static void Reset()
		{
			width = 1920; height = 1080; dpi = 96f; fullScreen = true;
			orientation = ScreenOrientation.LandscapeLeft;
			autorotateToPortrait = autorotateToPortraitUpsideDown = false;
			autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
			sleepTimeout = -2;
			_resolutions = new[] { new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
		}

		/// <summary>
		/// Settable here, while Unity's resolutions is read-only. The getter returns a copy, so
		/// changing that array leaves the stored list as it was.
		/// </summary>
		public static Resolution[] resolutions { get { return (Resolution[])_resolutions.Clone(); } set { _resolutions = value; } }
		/// <summary>
		/// Follows width and height with a fixed 60 Hz, whereas in windowed mode Unity gives the
		/// desktop resolution.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static partial class QualitySettings
	{
		public static int vSyncCount;

		static QualitySettings() { Reset(); EngineHost.Resetting += Reset; }
		static void Reset() { vSyncCount = 1; }
	}

	public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

	public static partial class Cursor
	{
		public static bool visible;
		public static CursorLockMode lockState;

		static Cursor() { Reset(); EngineHost.Resetting += Reset; }
		static void Reset() { visible = true; lockState = CursorLockMode.None; }
	}
}
