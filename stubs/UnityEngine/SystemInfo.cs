// Stand-in for Unity's UnityEngine.SystemInfo: plain strings that describe this machine.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static partial class SystemInfo
	{
		// Settable, so that a run can stand for another device.
		public static string deviceModel, deviceUniqueIdentifier;

		static SystemInfo() { Reset(); EngineHost.Resetting += Reset; }

		static void Reset()
		{
			deviceModel = "Standalone PC";
			deviceUniqueIdentifier = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
		}
	}
}
