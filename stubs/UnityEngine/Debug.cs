// Stand-in for Unity's UnityEngine.Debug: logs raise Application.logMessageReceived and go to the console.
using System;

namespace UnityEngine
{
	public class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		public static bool developerConsoleVisible { get; set; }

		public static void Log(object message) { Write(message, LogType.Log); }
		public static void Log(object message, Object context) { Write(message, LogType.Log); }
		public static void LogFormat(string format, params object[] args) { Write(string.Format(format, args), LogType.Log); }
		public static void LogFormat(Object context, string format, params object[] args) { LogFormat(format, args); }
		public static void LogWarning(object message) { Write(message, LogType.Warning); }
		public static void LogWarning(object message, Object context) { Write(message, LogType.Warning); }
		public static void LogWarningFormat(string format, params object[] args) { Write(string.Format(format, args), LogType.Warning); }
		public static void LogWarningFormat(Object context, string format, params object[] args) { LogWarningFormat(format, args); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void LogError(object message, Object context) { Write(message, LogType.Error); }
		public static void LogErrorFormat(string format, params object[] args) { Write(string.Format(format, args), LogType.Error); }
		public static void LogErrorFormat(Object context, string format, params object[] args) { LogErrorFormat(format, args); }
		public static void LogException(Exception exception) { LogException(exception, null); }
		public static void LogException(Exception exception, Object context)
		{
			Write(exception.GetType().FullName + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");
		}
		public static void LogAssertion(object message) { Write(message, LogType.Assert); }
		public static void Assert(bool condition) { if (!condition) Write("Assertion failed", LogType.Assert); }
		public static void Assert(bool condition, object message) { if (!condition) Write(message, LogType.Assert); }
		public static void Assert(bool condition, string message) { if (!condition) Write(message, LogType.Assert); }
		public static void Assert(bool condition, object message, Object context) { Assert(condition, message); }
		public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Write(string.Format(format, args), LogType.Assert); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void Break() { }
		public static void ClearDeveloperConsole() { }

		static void Write(object message, LogType type, string stackTrace = "")
		{
			string text = message == null ? "Null" : message.ToString();
			if (EngineHost.LogToConsole)
				Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.Raise(text, stackTrace, type);
		}
	}
}
