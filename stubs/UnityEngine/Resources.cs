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
			o = (Object)Activator.CreateInstance(systemTypeInstance, true);
			o.name = path.Substring(path.LastIndexOf('/') + 1);
			s_Loaded[(path, systemTypeInstance)] = o;
			return o;
		}
		public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
		public static Object[] LoadAll(string path) { return new Object[0]; }
		public static Object[] LoadAll(string path, Type systemTypeInstance) { return new Object[0]; }
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			var r = new ResourceRequest { m_Asset = Load(path, type) };
			r.Finish();
			return r;
		}
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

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

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset { get { return m_Asset; } }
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
		public static ScriptableObject CreateInstance(string className)
		{
			Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(x => x != null);
			return t == null ? null : CreateInstance(t);
		}
	}
}
