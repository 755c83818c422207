// Stand-in for Unity's UnityEngine.Object: names, instance ids, Unity's null rules, Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	public partial class Object
	{
		static int nextInstanceId = 1;
		[NonSerialized] internal int m_InstanceID;
		[NonSerialized] internal string m_Name = "";
		[NonSerialized] internal bool m_Destroyed;
		[NonSerialized] public HideFlags hideFlags;

		public Object() { m_InstanceID = nextInstanceId++; EngineHost.RegisterObject(this); }

		public string name
		{
			get { return this is Component c && !ReferenceEquals(c.m_GameObject, null) ? c.m_GameObject.m_Name : m_Name; }
			set { if (this is Component c && !ReferenceEquals(c.m_GameObject, null)) c.m_GameObject.m_Name = value; else m_Name = value; }
		}

		public int GetInstanceID() { return m_InstanceID; }

		public override string ToString() { return IsAlive(this) ? name + " (" + GetType().FullName + ")" : "null"; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !IsAlive(this); }
		public override int GetHashCode() { return m_InstanceID; }

		internal static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool ax = IsAlive(x), ay = IsAlive(y);
			if (!ax || !ay) return ax == ay;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return IsAlive(exists); }

		// Instantiate: a GameObject (or a component's GameObject) is copied with its children and components.
		public static Object Instantiate(Object original) { return Clone(original, null, false, null, null); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Clone(original, parent, instantiateInWorldSpace, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, false, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, parent, false, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

		static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.m_GameObject;
			if (srcGo == null)
			{
				// Any object that is neither a GameObject nor a Component is copied field by field
				// with MemberwiseClone. Arrays, lists and nested class instances therefore stay
				// shared with the original, and non-serialized fields are copied too. Unity
				// instead copies through its serializer, which gives the clone its own copies of
				// serialized data.
				Object copy = (Object)original.MemberwiseClone();
				copy.m_InstanceID = nextInstanceId++;
				copy.m_Name = original.m_Name + "(Clone)";
				EngineHost.RegisterObject(copy);
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyHierarchy(srcGo, map);
			root.m_Name = srcGo.m_Name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component src)
					CopyFields(src, (Component)pair.Value, map);
			Transform t = root.transform, st = srcGo.transform;
			if (parent == null || worldSpace) { t.m_LocalPosition = st.position; t.m_LocalRotation = st.rotation; }
			if (parent != null) t.SetParentInternal(parent, worldSpace, false);
			if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
			root.ActivateTree();
			return original is GameObject ? root : map[original];
		}

		static GameObject CopyHierarchy(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.m_Name, true);
			map[src] = go;
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.m_Tag = src.m_Tag;
			go.layer = src.layer;
			go.hideFlags = src.hideFlags;
			foreach (Component c in src.m_Components)
			{
				Component nc;
				if (c is Transform && go.m_Components.Count > 0 && go.m_Components[0].GetType() == c.GetType()) nc = go.m_Components[0];
				else nc = go.AddComponentRaw(c.GetType(), false);
				map[c] = nc;
			}
			foreach (Transform child in src.transform.m_Children.ToArray())
			{
				GameObject cc = CopyHierarchy(child.m_GameObject, map);
				cc.transform.m_Parent = go.transform;
				go.transform.m_Children.Add(cc.transform);
			}
			return go;
		}

		static bool IsStubType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				bool stub = IsStubType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly) continue;
					if (!stub && ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || !Serialized(f.FieldType))) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
				}
			}
		}

		// the field types that Unity's serializer keeps; other fields of a script keep what its constructor gave them
		static bool Serialized(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsGenericType) return false;
			return IsStubType(t) || (t.Attributes & TypeAttributes.Serializable) != 0;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || depth > 8) return v;
			if (v is Array a)
			{
				var na = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) l.Add(CopyValue(e, map, depth + 1));
				return l;
			}
			if (t.IsValueType || (t.Attributes & TypeAttributes.Serializable) != 0 || IsStubType(t))
			{
				object copy = t.IsValueType ? v : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
				return copy;
			}
			return v;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!IsAlive(obj)) return;
			EngineHost.QueueDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		/// <summary>
		/// allowDestroyingAssets is ignored here, and any live object is destroyed at once. Unity
		/// refuses to destroy an asset unless this argument is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (!IsAlive(obj)) return;
			obj.DestroyNow();
		}

		internal virtual void DestroyNow() { m_Destroyed = true; EngineHost.UnregisterObject(this); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
			if (go == null) return;
			// For a child object, this stub moves the child's whole root hierarchy to the
			// don't-destroy scene. Unity accepts only root GameObjects or their components, and
			// for any other object it logs a warning and does nothing.
			go.transform.root.m_GameObject.SetSceneTree(SceneManagement.SceneManager.DontDestroyScene);
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) { return EngineHost.FindObjects(type, false).ToArray(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return EngineHost.FindObjects(typeof(T), false).Cast<T>().ToArray(); }
	}

	[Flags]
	public enum HideFlags
	{
		None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
		DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
	}
}
