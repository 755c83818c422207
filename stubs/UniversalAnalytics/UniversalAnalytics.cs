// Stand-in for the UniversalAnalytics plug-in (Google Universal Analytics): after Initialize each hit
// is kept in Hits and logged; nothing is sent. Before Initialize the Log calls do nothing.
using System.Collections.Generic;
using UnityEngine;

public static class UniversalAnalytics
{
	public class Hit
	{
		public string type;
		public string category;
		public string action;
		public string label;
		public int value;

		public override string ToString()
		{
			return type + " " + category + "/" + action + "/" + label + "/" + value;
		}
	}

	/// <summary>Every hit logged since Initialize, in order (a test reads or clears it).</summary>
	public static readonly List<Hit> Hits = new List<Hit>();

	public static string appName;
	public static string appVersion;
	public static bool gatherSystemInformation;

	static bool initialized;
	static bool exceptionLogging;

	/// <summary>When set, each exception that reaches Unity's log is kept as an "exception" hit.</summary>
	public static bool autoHandleExceptionLogging
	{
		get { return exceptionLogging; }
		set
		{
			Application.logMessageReceived -= OnLogMessage;
			if (value) { Application.logMessageReceived += OnLogMessage; }
			exceptionLogging = value;
		}
	}

	public static void Initialize(string trackingId, string appName, string appVersion)
	{
		UniversalAnalytics.appName = appName;
		UniversalAnalytics.appVersion = appVersion;
		initialized = true;
	}

	public static void LogEvent(string category, string action)
	{
		Send("event", category, action, null, 0);
	}

	public static void LogEvent(string category, string action, string label)
	{
		Send("event", category, action, label, 0);
	}

	public static void LogEvent(string category, string action, int value)
	{
		Send("event", category, action, null, value);
	}

	public static void LogEvent(string category, string action, string label, int value)
	{
		Send("event", category, action, label, value);
	}

	public static void LogTiming(string category, string variable, string label, int milliseconds)
	{
		Send("timing", category, variable, label, milliseconds);
	}

	public static void LogScreenView(string screenName)
	{
		Send("screenview", screenName, null, null, 0);
	}

	static void Send(string type, string category, string action, string label, int value)
	{
		if (!initialized) { return; }
		Hit hit = new Hit { type = type, category = category, action = action, label = label, value = value };
		Hits.Add(hit);
		Debug.Log("UniversalAnalytics: " + hit);
	}

	static void OnLogMessage(string condition, string stackTrace, LogType type)
	{
		if (type == LogType.Exception) { Send("exception", condition, null, null, 0); }
	}
}
