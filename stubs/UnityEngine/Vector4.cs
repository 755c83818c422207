// Stand-in for Unity's UnityEngine.Vector4: four floats (a shader vector), with Unity's formats.
using System;

namespace UnityEngine
{
	public partial struct Vector4 : IEquatable<Vector4>
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public Vector4(float x, float y, float z) { this.x = x; this.y = y; this.z = z; w = 0f; }

		public override bool Equals(object other) { return other is Vector4 && Equals((Vector4)other); }
		public bool Equals(Vector4 other) { return x == other.x && y == other.y && z == other.z && w == other.w; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }

		public override string ToString() { return ToString("F1"); }
		public string ToString(string format)
		{
			return string.Format("({0}, {1}, {2}, {3})", Mathf.Format(x, format), Mathf.Format(y, format), Mathf.Format(z, format), Mathf.Format(w, format));
		}
	}
}
