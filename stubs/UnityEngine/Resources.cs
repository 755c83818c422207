// Stand-in for Unity's UnityEngine.Resources: Load hands back a blank placeholder asset named after the path (no art here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Resources
	{
		static readonly Dictionary<(string, Type), Object> s_Loaded = new Dictionary<(string, Type), Object>();

		public static Object Load(string path) { return Load(path, typeof(Object).Assembly.GetType("UnityEngine.Texture2D") ?? typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (s_Loaded.TryGetValue((path, systemTypeInstance), out Object o) && Object.IsAlive(o)) return o;
			if (systemTypeInstance.IsAbstract || typeof(Component).IsAssignableFrom(systemTypeInstance)) return null;
			if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject)) return null;
			// For any other type, this stub makes a blank instance for any path and caches it.
			// Unity returns null when no asset lies at the path.
			o = (Object)Activator.CreateInstance(systemTypeInstance, true);
			o.name = path.Substring(path.LastIndexOf('/') + 1);
			s_Loaded[(path, systemTypeInstance)] = o;
			return o;
		}

		/// Every object of the type, inactive ones too.
		public static Object[] FindObjectsOfTypeAll(Type type) { return EngineHost.FindObjects(type, true).ToArray(); }
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return EngineHost.FindObjects(typeof(T), true).Cast<T>().ToArray(); }

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var kv in s_Loaded.Where(kv => kv.Value == assetToUnload).ToArray()) s_Loaded.Remove(kv.Key);
		}
		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			op.Finish();
			return op;
		}

		internal static void Reset() { s_Loaded.Clear(); }
	}

	// Stand-in for Unity's UnityEngine.ScriptableObject: a data object made by CreateInstance.
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var o = (ScriptableObject)Activator.CreateInstance(type, true);
			o.name = "";
			return o;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}
