// Stand-in for Unity's UnityEngine.GameObject: components, activation, tags, layers, Find and messages by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public partial class GameObject
	{
		[NonSerialized] internal List<Component> m_Components = new List<Component>();
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal string m_Tag = "Untagged";
		[NonSerialized] internal SceneManagement.SceneData m_Scene;
		/// <summary>
		/// Any value is stored here; Unity's setter accepts only layers 0 to 31 and logs an error
		/// otherwise.
		/// </summary>
		[NonSerialized] public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true)
		{
			EngineHost.ActivateIfLive(this);
		}
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components) AddComponentRaw(t, false);
			EngineHost.ActivateIfLive(this);
		}
		internal GameObject(string name, bool raw)
		{
			m_Name = name;
			m_Scene = SceneManagement.SceneManager.ActiveSceneData;
			var t = new Transform();
			t.m_GameObject = this;
			m_Components.Add(t);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)m_Components[0]; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || !m_ActiveSelf) return false;
				Transform p = transform.m_Parent;
				return ReferenceEquals(p, null) || p.m_GameObject.activeInHierarchy;
			}
		}
		/// <summary>
		/// Any string is stored here; in Unity, setting a tag that is not defined in the tag
		/// manager throws.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		public bool CompareTag(string tag) { return m_Tag == tag; }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed) return;
			if (value)
			{
				m_ActiveSelf = true;
				ActivateTree();
			}
			else
			{
				List<GameObject> wasActive = ActiveTree();
				m_ActiveSelf = false;
				foreach (GameObject go in wasActive) go.DeactivateSelf();
			}
		}

		// every object of this tree that is active in the hierarchy, parents first
		internal List<GameObject> ActiveTree()
		{
			var list = new List<GameObject>();
			if (activeInHierarchy) CollectActive(list);
			return list;
		}
		void CollectActive(List<GameObject> list)
		{
			list.Add(this);
			foreach (Transform c in transform.m_Children.ToArray())
				if (c.m_GameObject.m_ActiveSelf) c.m_GameObject.CollectActive(list);
		}

		internal void ActivateTree()
		{
			if (EngineHost.Deferring || !activeInHierarchy) return;
			foreach (GameObject go in ActiveTree())
				foreach (Component c in go.m_Components.ToArray())
				{
					if (!go.activeInHierarchy) break;
					if (c is MonoBehaviour mb) mb.Activate();
				}
		}

		internal void DeactivateSelf()
		{
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
					if (mb.m_EnabledCalled) { mb.m_EnabledCalled = false; EngineHost.CallMessage(mb, "OnDisable"); }
				}
		}

		internal void SetSceneTree(SceneManagement.SceneData s)
		{
			m_Scene = s;
			foreach (Transform c in transform.m_Children) c.m_GameObject.SetSceneTree(s);
		}

		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			Transform t = transform;
			if (!ReferenceEquals(t.m_Parent, null)) t.m_Parent.m_Children.Remove(t);
			t.m_Parent = null;
			var all = new List<GameObject>();
			CollectAll(all);
			foreach (GameObject go in all) if (go.activeInHierarchy) go.DeactivateSelf();
			foreach (GameObject go in all)
				foreach (Component c in go.m_Components.ToArray())
					if (c is MonoBehaviour mb && mb.m_Awoken) EngineHost.CallMessage(mb, "OnDestroy");
			foreach (GameObject go in all)
			{
				foreach (Component c in go.m_Components) c.MarkDestroyed();
				go.m_Destroyed = true;
				EngineHost.UnregisterObject(go);
			}
		}
		internal void CollectAll(List<GameObject> list)
		{
			list.Add(this);
			foreach (Transform c in transform.m_Children) c.m_GameObject.CollectAll(list);
		}

		// components
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			Component c = AddComponentRaw(componentType, true);
			if (c is MonoBehaviour mb && activeInHierarchy && !EngineHost.Deferring) mb.Activate();
			return c;
		}

		internal Component AddComponentRaw(Type type, bool required)
		{
			if (required)
				foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
					if (!r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			if (typeof(Transform).IsAssignableFrom(type))
			{
				Transform old = transform;
				if (type.IsInstanceOfType(old)) return old;
				var nt = (Transform)Activator.CreateInstance(type, true);
				nt.m_GameObject = this;
				nt.TakeOver(old);
				m_Components[0] = nt;
				old.MarkDestroyed();
				return nt;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components) if (c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>() { return m_Components.OfType<T>().ToArray(); }

		IEnumerable<GameObject> Descendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform c in transform.m_Children.ToArray())
				foreach (GameObject g in c.m_GameObject.Descendants(includeInactive)) yield return g;
		}
		internal Component[] InChildren(Type type, bool includeInactive)
		{
			return Descendants(includeInactive).SelectMany(g => g.m_Components).Where(type.IsInstanceOfType).ToArray();
		}
		public T GetComponentInChildren<T>() { return (T)(object)InChildren(typeof(T), false).FirstOrDefault(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)InChildren(typeof(T), includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return InChildren(typeof(T), false).Cast<T>().ToArray(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return InChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; !ReferenceEquals(t, null); t = t.m_Parent)
				if (t.m_GameObject.activeInHierarchy)
					foreach (Component c in t.m_GameObject.m_Components) if (c is T) return (T)(object)c;
			return default(T);
		}

		// messages by name
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Send(new[] { this }, methodName, value, options);
		}

		static void Send(GameObject[] targets, string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in targets)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray())
					if (c is MonoBehaviour mb && Object.IsAlive(mb))
						received |= EngineHost.CallMessage(mb, methodName, value, true);
			}
			if (!received && options == SendMessageOptions.RequireReceiver && targets.Length > 0)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// finding
		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in EngineHost.AllGameObjects())
			{
				if (!go.activeInHierarchy || go.m_Name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.m_Parent;
					ok = !ReferenceEquals(t, null) && t.m_GameObject.m_Name == parts[i];
				}
				if (ok && name.StartsWith("/") && !ReferenceEquals(t.m_Parent, null)) ok = false;
				if (ok) return go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		/// <summary>
		/// A tag that is not defined gives an empty array here (so FindWithTag gives null), while
		/// Unity throws for it.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineHost.AllGameObjects().Where(g => g.activeInHierarchy && g.m_Tag == tag).ToArray();
		}
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
