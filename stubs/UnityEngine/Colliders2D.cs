// Stand-in for Unity's 2D colliders (Collider2D, BoxCollider2D, CircleCollider2D): their shapes in world space for the Physics2D queries.
using System;

namespace UnityEngine
{
	public partial class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

		// The world-space box around the shape, flat at the object's depth.
		public Bounds bounds
		{
			get
			{
				Shape2D s = GetShape();
				if (s == null)
					return new Bounds(transform.position, Vector3.zero);
				Vector2 lo, hi;
				s.GetBox(out lo, out hi);
				Bounds b = new Bounds();
				b.SetMinMax(new Vector3(lo.x, lo.y, transform.position.z), new Vector3(hi.x, hi.y, transform.position.z));
				return b;
			}
		}

		public bool OverlapPoint(Vector2 point)
		{
			Shape2D s = GetShape();
			return s != null && s.Contains(point);
		}

		internal virtual Shape2D GetShape() { return null; }
	}

	public partial class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public float edgeRadius;

		/// <summary>
		/// edgeRadius is ignored and the box keeps its plain corners, while Unity rounds the box
		/// and grows it by that radius.
		/// </summary>
		internal override Shape2D GetShape()
		{
			Vector2 h = size * 0.5f;
			Vector2[] p = new Vector2[]
			{
				transform.TransformPoint(offset + new Vector2(-h.x, -h.y)),
				transform.TransformPoint(offset + new Vector2(h.x, -h.y)),
				transform.TransformPoint(offset + new Vector2(h.x, h.y)),
				transform.TransformPoint(offset + new Vector2(-h.x, h.y))
			};
			return new Shape2D(p);
		}
	}

	public partial class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override Shape2D GetShape()
		{
			Vector3 s = transform.lossyScale;
			return new Shape2D(transform.TransformPoint(offset), radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
		}
	}

	// A convex polygon (counter-clockwise) or a circle, in world space.
	internal class Shape2D
	{
		public readonly Vector2[] points;
		public readonly Vector2 center;
		public readonly float radius;

		public Shape2D(Vector2 center, float radius) { this.center = center; this.radius = radius; }

		public Shape2D(Vector2[] points)
		{
			float area = 0f;
			for (int i = 0; i < points.Length; i++)
				area += Cross(points[i], points[(i + 1) % points.Length]);
			if (area < 0f)
				Array.Reverse(points);
			this.points = points;
		}

		static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

		static Vector2 OutwardNormal(Vector2 a, Vector2 b) { return new Vector2(b.y - a.y, a.x - b.x).normalized; }

		public void GetBox(out Vector2 lo, out Vector2 hi)
		{
			if (points == null)
			{
				lo = center - new Vector2(radius, radius);
				hi = center + new Vector2(radius, radius);
				return;
			}
			lo = hi = points[0];
			foreach (Vector2 p in points)
			{
				lo = Vector2.Min(lo, p);
				hi = Vector2.Max(hi, p);
			}
		}

		public bool Contains(Vector2 p)
		{
			if (points == null)
				return (p - center).sqrMagnitude <= radius * radius;
			for (int i = 0; i < points.Length; i++)
				if (Cross(points[(i + 1) % points.Length] - points[i], p - points[i]) < 0f)
					return false;
			return true;
		}

		public Vector2 ClosestPoint(Vector2 p)
		{
			if (Contains(p))
				return p;
			if (points == null)
				return center + (p - center).normalized * radius;
			Vector2 best = points[0];
			float bestSq = float.PositiveInfinity;
			for (int i = 0; i < points.Length; i++)
			{
				Vector2 a = points[i], ab = points[(i + 1) % points.Length] - a;
				float t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude) : 0f;
				Vector2 q = a + ab * t;
				float d = (p - q).sqrMagnitude;
				if (d < bestSq) { bestSq = d; best = q; }
			}
			return best;
		}

		public bool OverlapsCircle(Vector2 c, float r) { return (ClosestPoint(c) - c).sqrMagnitude <= r * r; }

		// Sweeps a circle of radius r (0 for a ray) from origin along the unit direction dir. Starting in contact is a hit at 0.
		public bool Cast(Vector2 origin, float r, Vector2 dir, float maxDistance, out float distance)
		{
			distance = 0f;
			if ((ClosestPoint(origin) - origin).sqrMagnitude <= r * r)
				return true;
			if (dir.sqrMagnitude == 0f)
				return false;
			float best = float.PositiveInfinity;
			if (points == null)
			{
				float t = RayCircle(origin, dir, center, radius + r);
				if (t < best) best = t;
			}
			else
			{
				for (int i = 0; i < points.Length; i++)
				{
					Vector2 a = points[i], b = points[(i + 1) % points.Length], n = OutwardNormal(a, b);
					float denom = Vector2.Dot(n, dir);
					if (denom < 0f)
					{
						Vector2 sa = a + n * r, ab = b - a;
						float t = Vector2.Dot(n, sa - origin) / denom;
						float along = Vector2.Dot(origin + dir * t - sa, ab);
						if (t >= 0f && along >= 0f && along <= ab.sqrMagnitude && t < best) best = t;
					}
					if (r > 0f)
					{
						float tv = RayCircle(origin, dir, a, r);
						if (tv < best) best = tv;
					}
				}
			}
			if (float.IsPositiveInfinity(best) || best > maxDistance)
				return false;
			distance = best;
			return true;
		}

		// Distance along the unit direction to where the ray enters the circle, or infinity.
		static float RayCircle(Vector2 origin, Vector2 dir, Vector2 c, float r)
		{
			Vector2 m = origin - c;
			float b = Vector2.Dot(m, dir), cc = Vector2.Dot(m, m) - r * r;
			if (cc > 0f && b > 0f)
				return float.PositiveInfinity;
			float disc = b * b - cc;
			if (disc < 0f)
				return float.PositiveInfinity;
			return Math.Max(0f, -b - (float)Math.Sqrt(disc));
		}
	}
}
