// The host's part of the stand-in (Unity has no such class): steps frames, sets input, hands in scenes
// and data paths, and resets the world between runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal class InvokeEntry { public MonoBehaviour target; public string method; public float time, rate; }
		class DestroyEntry { public Object obj; public float time; }

		static readonly SortedDictionary<int, Object> s_Objects = new SortedDictionary<int, Object>();
		internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<DestroyEntry> s_Destroys = new List<DestroyEntry>();
		static readonly List<MonoBehaviour> s_Starts = new List<MonoBehaviour>();
		static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();
		static int s_Defer;
		static bool s_InFrame;
		static float s_FixedAccum;

		/// Raised by Reset, after the objects are gone, so that other parts of the stand-in clear their state.
		internal static event Action Resetting;

		public static float DeltaTime { get; set; } = 1f / 60f;
		/// Whether Debug.Log* also writes to the console.
		public static bool LogToConsole { get; set; } = true;
		public static bool InFrame { get { return s_InFrame; } }
		/// Set by Application.Quit.
		public static bool QuitRequested { get; internal set; }

		public static void Reset()
		{
			foreach (GameObject go in AllGameObjects())
				if (IsAlive(go) && ReferenceEquals(go.transform.m_Parent, null)) go.DestroyNow();
			foreach (Object o in s_Objects.Values.ToArray()) o.m_Destroyed = true;
			s_Objects.Clear();
			s_Invokes.Clear(); s_Coroutines.Clear(); s_Destroys.Clear(); s_Starts.Clear();
			s_Defer = 0; s_InFrame = false; s_FixedAccum = 0f;
			DeltaTime = 1f / 60f;
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			SceneManager.Reset();
			PlayerPrefs.Reset();
			Application.Reset();
			Resources.Reset();
			Resetting?.Invoke();
		}

		public static void SetDataPaths(string persistentDataPath, string dataPath)
		{
			Application.s_PersistentDataPath = persistentDataPath;
			Application.s_DataPath = dataPath;
			PlayerPrefs.Reset();
		}

		public static void AddScene(string name, Action build) { SceneManager.s_BuildList.Add((name, build)); }

		/// Runs build with Awake and OnEnable held back until it returns, as a scene's objects are all
		/// in place with their fields set before the first Awake.
		public static void Build(Action build)
		{
			s_Defer++;
			try { build(); }
			finally { s_Defer--; }
			if (s_Defer == 0)
				foreach (GameObject go in AllGameObjects())
					if (IsAlive(go) && ReferenceEquals(go.transform.m_Parent, null)) go.ActivateTree();
		}

		public static void Step(int frames) { for (int i = 0; i < frames; i++) Frame(); }

		public static void Run(float seconds)
		{
			float end = Time.unscaledTime + seconds - 1e-5f;
			while (Time.unscaledTime < end) Frame();
		}

		public static void Frame()
		{
			s_InFrame = true;
			try
			{
				Time.BeginFrame(DeltaTime);
				Input.BeginFrame();
				SceneManager.RunPendingLoads(true);
				RunStarts();
				s_FixedAccum += Time.deltaTime;
				float dt = Time.deltaTime;
				while (Time.fixedDeltaTime > 0f && s_FixedAccum >= Time.fixedDeltaTime - 1e-6f)
				{
					s_FixedAccum -= Time.fixedDeltaTime;
					Time.s_DeltaTime = Time.fixedDeltaTime;
					CallAll("FixedUpdate");
					RunCoroutines(Coroutine.Phase.Fixed);
				}
				Time.s_DeltaTime = dt;
				CallAll("Update");
				RunCoroutines(Coroutine.Phase.Update);
				RunInvokes();
				CallAll("LateUpdate");
				CallAll("OnGUI");
				GUI.RunWindows();
				RunCoroutines(Coroutine.Phase.EndOfFrame);
				RunDestroys();
				SceneManager.RunPendingLoads(false);
			}
			finally { s_InFrame = false; }
		}

		// input
		public static void SetKey(KeyCode key, bool held) { Input.SetKey(key, held); }
		public static void SetAxis(string name, float value) { Input.s_Axes[name] = value; }
		public static void SetButton(string name, bool held) { Input.SetButton(name, held); }
		public static void SetMouse(Vector3 position) { Input.s_MousePosition = position; }
		public static void SetMouseButton(int button, bool held) { Input.SetKey(KeyCode.Mouse0 + button, held); }
		public static void SetTouches(params Touch[] touches) { Input.s_Touches = touches ?? new Touch[0]; }
		public static void SetInputString(string s) { Input.s_PendingString = s ?? ""; }
		public static void SetJoystickNames(params string[] names) { Input.s_JoystickNames = names ?? new string[0]; }
		/// IMGUI input: the first button (or selection-grid cell) drawn with this text is clicked.
		public static void ClickGUI(string text) { GUILayout.s_Clicks.Add(text); }
		/// IMGUI input: the next text field or area drawn gets this typed at its end.
		public static void TypeGUI(string text) { GUILayout.s_Typed = text; }

		/// The application goes to the background (or comes back): OnApplicationPause and OnApplicationFocus on every script.
		public static void SetPaused(bool paused)
		{
			Broadcast("OnApplicationFocus", !paused, true);
			Broadcast("OnApplicationPause", paused, true);
		}

		/// Two colliders touch: OnCollisionEnter2D on the scripts of both objects, as the engine's physics sends it,
		/// or OnTriggerEnter2D with the other collider when either of them is a trigger.
		public static void Collide(Collider2D a, Collider2D b)
		{
			if (a.isTrigger || b.isTrigger)
			{
				a.gameObject.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
				b.gameObject.SendMessage("OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
				return;
			}
			a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(b, a), SendMessageOptions.DontRequireReceiver);
			b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(a, b), SendMessageOptions.DontRequireReceiver);
		}

		// the world
		internal static bool Deferring { get { return s_Defer > 0; } }
		static bool IsAlive(Object o) { return Object.IsAlive(o); }
		internal static void RegisterObject(Object o) { s_Objects[o.m_InstanceID] = o; }
		internal static void UnregisterObject(Object o) { s_Objects.Remove(o.m_InstanceID); }
		internal static GameObject[] AllGameObjects() { return s_Objects.Values.OfType<GameObject>().ToArray(); }

		internal static void ActivateIfLive(GameObject go) { if (!Deferring) go.ActivateTree(); }

		internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
		{
			if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type.IsInterface)
			{
				foreach (GameObject go in AllGameObjects())
				{
					if (!includeInactive && !go.activeInHierarchy) continue;
					if (type.IsInstanceOfType(go)) yield return go;
					foreach (Component c in go.m_Components.ToArray())
						if (type.IsInstanceOfType(c) && (includeInactive || !(c is Behaviour b) || b.enabled)) yield return c;
				}
				if (!type.IsInterface) yield break;
			}
			foreach (Object o in s_Objects.Values.ToArray())
				if (!(o is GameObject) && !(o is Component) && type.IsInstanceOfType(o)) yield return o;
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			s_Destroys.Add(new DestroyEntry { obj = obj, time = Time.time + t });
		}

		static void RunDestroys()
		{
			foreach (DestroyEntry d in s_Destroys.ToArray())
				if (d.time <= Time.time + 1e-6f)
				{
					s_Destroys.Remove(d);
					if (IsAlive(d.obj)) d.obj.DestroyNow();
				}
		}

		internal static void QueueStart(MonoBehaviour mb) { s_Starts.Add(mb); }

		static void RunStarts()
		{
			for (int guard = 0; s_Starts.Count > 0 && guard < 100; guard++)
			{
				MonoBehaviour[] list = s_Starts.ToArray();
				s_Starts.Clear();
				foreach (MonoBehaviour mb in list)
					if (!mb.m_Started && mb.m_EnabledCalled && IsAlive(mb))
					{
						mb.m_Started = true;
						CallMessage(mb, "Start");
					}
			}
		}

		static void CallAll(string message)
		{
			foreach (Object o in s_Objects.Values.ToArray())
				if (o is MonoBehaviour mb && mb.m_Started && mb.m_EnabledCalled && !mb.m_Destroyed)
					CallMessage(mb, message);
		}

		/// Calls the lifecycle message on every live MonoBehaviour of active objects (OnLevelWasLoaded, OnApplicationQuit).
		internal static void Broadcast(string message, object arg, bool withArg)
		{
			foreach (Object o in s_Objects.Values.ToArray())
				if (o is MonoBehaviour mb && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
					CallMessage(mb, message, arg, withArg);
		}

		static void RunCoroutines(Coroutine.Phase phase)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (c.Ready(phase)) c.Step();
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float rate)
		{
			s_Invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + time, rate = rate });
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry i in s_Invokes.ToArray())
			{
				if (!IsAlive(i.target)) { s_Invokes.Remove(i); continue; }
				if (i.time > Time.time + 1e-6f || !s_Invokes.Contains(i)) continue;
				if (i.rate >= 0f) i.time += Math.Max(i.rate, 1e-6f);
				else s_Invokes.Remove(i);
				if (!CallMessage(i.target, i.method)) Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}

		/// Finds a method by name on the type or its base types, public or not, taking no argument or the one given.
		internal static MethodInfo FindMethod(Type type, string name, object arg, bool withArg)
		{
			if (!s_Methods.TryGetValue((type, name), out MethodInfo[] found))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters
							&& !list.Any(x => x.GetParameters().Select(p => p.ParameterType).SequenceEqual(m.GetParameters().Select(p => p.ParameterType))))
							list.Add(m);
				s_Methods[(type, name)] = found = list.ToArray();
			}
			MethodInfo none = null;
			foreach (MethodInfo m in found)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { none = none ?? m; continue; }
				if (withArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
			}
			return none;
		}

		/// Calls a message by name as Unity does: exceptions are logged and the frame goes on; an IEnumerator result runs as a coroutine.
		internal static bool CallMessage(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, arg, withArg);
			if (m == null) return false;
			try
			{
				object r = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (r is System.Collections.IEnumerator e && IsAlive(mb) && mb.m_GameObject.activeInHierarchy) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, mb); }
			return true;
		}
	}
}
