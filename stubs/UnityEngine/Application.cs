// Stand-in for Unity's UnityEngine.Application: data paths from the environment (UNITY_PERSISTENT_DATA_PATH,
// UNITY_DATA_PATH) or the EngineHost, the log event, and Quit recorded for the host.
using System;
using System.IO;

namespace UnityEngine
{
	public class Application
	{
		internal static string s_PersistentDataPath, s_DataPath;

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;

		public static string persistentDataPath
		{
			get
			{
				string p = s_PersistentDataPath ?? Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "unity-persistent-data");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string dataPath
		{
			get
			{
				string p = s_DataPath ?? Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
				return string.IsNullOrEmpty(p) ? Path.Combine(AppContext.BaseDirectory, "Data") : p;
			}
		}
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Settable here, with Android as the default; in Unity, platform, systemLanguage and
		/// internetReachability are read-only and come from the device.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;
		public static string unityVersion { get { return "2017.4.0f1"; } }
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>
		/// A player exits on Quit, but this one only sets EngineHost.QuitRequested, broadcasts
		/// OnApplicationQuit through EngineHost and saves PlayerPrefs; the caller keeps running.
		/// </summary>
		public static void Quit()
		{
			EngineHost.QuitRequested = true;
			EngineHost.Broadcast("OnApplicationQuit", null, false);
			PlayerPrefs.Save();
		}
		// Nothing is rendered: a blank 1x1 PNG is written; a bare name goes under persistentDataPath, as on mobile.
		[Obsolete] public static void CaptureScreenshot(string filename) { File.WriteAllBytes(Path.Combine(persistentDataPath, filename), BlankPng); }
		static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAACklEQVR4nGMAAQAABQABDQottAAAAABJRU5ErkJggg==");

		internal static void Raise(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
			logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
		}

		internal static void Reset()
		{
			logMessageReceived = null;
			logMessageReceivedThreaded = null;
			targetFrameRate = -1;
			platform = RuntimePlatform.Android;
			systemLanguage = SystemLanguage.English;
			internetReachability = NetworkReachability.NotReachable;
		}
	}

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32
	}

	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
		Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
		Greek = 16, Hebrew = 17, Hugarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
		Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
		Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
		Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42,
		Hungarian = 18
	}
}
