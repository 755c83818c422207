// Stand-in for Unity's UnityEngine.Physics2D queries: answered from the shapes of the enabled colliders on active objects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit2D
	{
		internal float m_Distance;
		internal Collider2D m_Collider;

		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Collider2D collider { get { return m_Collider; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	// What OnCollisionEnter2D and its kin receive. The host builds it: collider is the other object's, otherCollider the receiver's.
	public class Collision2D
	{
		internal Collider2D m_Collider;
		internal Collider2D m_OtherCollider;
		internal Vector2 m_RelativeVelocity;

		public Collision2D() { }
		internal Collision2D(Collider2D collider, Collider2D otherCollider) { m_Collider = collider; m_OtherCollider = otherCollider; }

		public Collider2D collider { get { return m_Collider; } }
		public Collider2D otherCollider { get { return m_OtherCollider; } }
		public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		public Rigidbody2D otherRigidbody { get { return m_OtherCollider != null ? m_OtherCollider.attachedRigidbody : null; } }
		public Vector2 relativeVelocity { get { return m_RelativeVelocity; } }

		public GameObject gameObject
		{
			get
			{
				Rigidbody2D body = rigidbody;
				if (body != null) return body.gameObject;
				return m_Collider != null ? m_Collider.gameObject : null;
			}
		}

		public Transform transform { get { GameObject go = gameObject; return go != null ? go.transform : null; } }
	}

	public class Physics2D
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static bool queriesHitTriggers = true;
		public static bool queriesStartInColliders = true;

		static List<KeyValuePair<Collider2D, Shape2D>> Candidates(int layerMask, float minDepth, float maxDepth)
		{
			var list = new List<KeyValuePair<Collider2D, Shape2D>>();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (!c.enabled || !c.gameObject.activeInHierarchy || (c.isTrigger && !queriesHitTriggers))
					continue;
				if (((1 << c.gameObject.layer) & layerMask) == 0)
					continue;
				float z = c.transform.position.z;
				if (z < minDepth || z > maxDepth)
					continue;
				Shape2D s = c.GetShape();
				if (s != null)
					list.Add(new KeyValuePair<Collider2D, Shape2D>(c, s));
			}
			return list;
		}

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
		{
			Collider2D[] all = OverlapPointAll(point, layerMask, minDepth, maxDepth);
			return all.Length > 0 ? all[0] : null;
		}

		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
		{
			var result = new List<Collider2D>();
			foreach (var c in Candidates(layerMask, minDepth, maxDepth))
				if (c.Value.Contains(point))
					result.Add(c.Key);
			return result.ToArray();
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
		{
			Collider2D[] all = OverlapCircleAll(point, radius, layerMask, minDepth, maxDepth);
			return all.Length > 0 ? all[0] : null;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
		{
			var result = new List<Collider2D>();
			foreach (var c in Candidates(layerMask, minDepth, maxDepth))
				if (c.Value.OverlapsCircle(point, radius))
					result.Add(c.Key);
			return result.ToArray();
		}

		// Every hit of a circle (radius 0: a ray) swept along direction, nearest first.
		static RaycastHit2D[] Cast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
		{
			Vector2 dir = direction.normalized;
			var hits = new List<RaycastHit2D>();
			foreach (var c in Candidates(layerMask, minDepth, maxDepth))
			{
				float d;
				if (!c.Value.Cast(origin, radius, dir, distance, out d))
					continue;
				if (d == 0f && !queriesStartInColliders)
					continue;
				RaycastHit2D hit = new RaycastHit2D();
				hit.m_Collider = c.Key;
				hit.m_Distance = d;
				hits.Add(hit);
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
		{
			RaycastHit2D[] all = Cast(origin, 0f, direction, distance, layerMask, minDepth, maxDepth);
			return all.Length > 0 ? all[0] : new RaycastHit2D();
		}

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
		{
			RaycastHit2D[] all = LinecastAll(start, end, layerMask, minDepth, maxDepth);
			return all.Length > 0 ? all[0] : new RaycastHit2D();
		}

		public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
		{
			return Cast(start, 0f, end - start, (end - start).magnitude, layerMask, minDepth, maxDepth);
		}

		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
		{
			RaycastHit2D[] all = Cast(origin, radius, direction, distance, layerMask, minDepth, maxDepth);
			return all.Length > 0 ? all[0] : new RaycastHit2D();
		}
	}
}
