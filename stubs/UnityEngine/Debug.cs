// Stand-in for Unity's UnityEngine.Debug: logs raise Application.logMessageReceived and go to the console.
using System;

namespace UnityEngine
{
	public class Debug
	{
		/// <summary>
		/// Always false in this stub; Unity gives true in the Editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { Write(message, LogType.Log); }
		public static void Log(object message, Object context) { Write(message, LogType.Log); }
		public static void LogWarning(object message) { Write(message, LogType.Warning); }
		public static void LogWarning(object message, Object context) { Write(message, LogType.Warning); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void LogException(Exception exception) { LogException(exception, null); }
		public static void LogException(Exception exception, Object context)
		{
			Write(exception.GetType().FullName + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");
		}

		static void Write(object message, LogType type, string stackTrace = "")
		{
			string text = message == null ? "Null" : message.ToString();
			if (EngineHost.LogToConsole)
				Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.Raise(text, stackTrace, type);
		}
	}
}
