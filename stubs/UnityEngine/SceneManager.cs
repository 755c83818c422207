// Stand-in for Unity's UnityEngine.SceneManagement: the build list handed in by the EngineHost, scene loading and the Scene handle.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
	internal class SceneData
	{
		public string name = "";
		public int buildIndex = -1;
		public int handle;
	}

	public struct Scene : IEquatable<Scene>
	{
		readonly SceneData data;
		internal Scene(SceneData d) { data = d; }

		public string name { get { return data?.name; } }
		public int buildIndex { get { return data != null ? data.buildIndex : -1; } }
		public int handle { get { return data != null ? data.handle : 0; } }

		public bool Equals(Scene other) { return data == other.data; }
		public override bool Equals(object other) { return other is Scene s && Equals(s); }
		public override int GetHashCode() { return handle; }
	}

	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public class SceneManager
	{
		class PendingLoad { public int index; public LoadSceneMode mode; public AsyncOperation op; }

		internal static readonly List<(string name, Action build)> s_BuildList = new List<(string, Action)>();
		static readonly List<SceneData> s_Loaded = new List<SceneData>();
		static readonly List<PendingLoad> s_Pending = new List<PendingLoad>();
		static SceneData s_Active;
		static int s_NextHandle;
		internal static SceneData DontDestroyScene = new SceneData { name = "DontDestroyOnLoad" };

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;

		internal static SceneData ActiveSceneData
		{
			get
			{
				// With no scene loaded yet, a nameless scene with build index -1 is made and
				// counted as loaded. In a Unity player, the first scene in the build settings is
				// already loaded at startup.
				if (s_Active == null) { s_Active = new SceneData { handle = ++s_NextHandle }; s_Loaded.Add(s_Active); }
				return s_Active;
			}
		}

		public static Scene GetActiveScene() { return new Scene(ActiveSceneData); }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(IndexOf(sceneName), mode, null); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Queue(sceneBuildIndex, mode, null); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			return Queue(sceneBuildIndex, mode, op) ? op : null;
		}

		static int IndexOf(string name)
		{
			string n = Path.GetFileNameWithoutExtension(name);
			return s_BuildList.FindIndex(s => s.name == n || s.name == name);
		}

		static bool Queue(int index, LoadSceneMode mode, AsyncOperation op)
		{
			if (index < 0 || index >= s_BuildList.Count)
			{
				Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings");
				return false;
			}
			var p = new PendingLoad { index = index, mode = mode, op = op };
			// Unlike Unity, where LoadScene takes effect in the following frame, a plain load
			// asked for outside a frame runs here at once. One asked for inside a frame waits for
			// RunPendingLoads at the end of that frame.
			if (op == null && !EngineHost.InFrame) Load(p);
			else s_Pending.Add(p);
			return true;
		}

		// plain loads wait for the end of the frame they were asked in; asynchronous ones for the next frame
		internal static void RunPendingLoads(bool frameStart)
		{
			foreach (PendingLoad p in s_Pending.ToArray())
			{
				if (p.op != null && (!frameStart || !p.op.allowSceneActivation)) continue;
				if (p.op == null && frameStart) continue;
				s_Pending.Remove(p);
				Load(p);
			}
		}

		static void Load(PendingLoad p)
		{
			if (p.mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in EngineHost.AllGameObjects())
					if (Object.IsAlive(go) && go.m_Scene != DontDestroyScene && ReferenceEquals(go.transform.m_Parent, null))
						go.DestroyNow();
				foreach (SceneData s in s_Loaded) sceneUnloaded?.Invoke(new Scene(s));
				s_Loaded.Clear();
			}
			var d = new SceneData { name = s_BuildList[p.index].name, buildIndex = p.index, handle = ++s_NextHandle };
			s_Loaded.Add(d);
			Scene old = new Scene(s_Active);
			SceneData keep = s_Active;
			s_Active = d;
			if (p.mode == LoadSceneMode.Single) Time.s_LevelLoadTime = Time.time;
			EngineHost.Build(s_BuildList[p.index].build ?? (() => { }));
			if (p.mode == LoadSceneMode.Additive) s_Active = keep;
			else activeSceneChanged?.Invoke(old, new Scene(d));
			p.op?.Finish();
			sceneLoaded?.Invoke(new Scene(d), p.mode);
			EngineHost.Broadcast("OnLevelWasLoaded", p.index, true);
		}

		internal static void Reset()
		{
			s_BuildList.Clear();
			s_Loaded.Clear();
			s_Pending.Clear();
			s_Active = null;
			DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", handle = -1 };
			sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
		}
	}
}
