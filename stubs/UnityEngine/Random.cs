// Stand-in for Unity's UnityEngine.Random: a seedable xorshift128 generator; float ranges inclusive, int ranges exclusive of max.
using System;

namespace UnityEngine
{
	public sealed class Random
	{
		public struct State
		{
			internal uint s0, s1, s2, s3;
		}

		static State s_State = Seeded(Environment.TickCount);

		static State Seeded(int seed)
		{
			State st;
			st.s0 = (uint)seed;
			st.s1 = st.s0 * 1812433253u + 1u;
			st.s2 = st.s1 * 1812433253u + 1u;
			st.s3 = st.s2 * 1812433253u + 1u;
			return st;
		}

		static uint NextUInt()
		{
			uint t = s_State.s0 ^ (s_State.s0 << 11);
			s_State.s0 = s_State.s1;
			s_State.s1 = s_State.s2;
			s_State.s2 = s_State.s3;
			s_State.s3 = s_State.s3 ^ (s_State.s3 >> 19) ^ t ^ (t >> 8);
			return s_State.s3;
		}

		public static void InitState(int seed) { s_State = Seeded(seed); }

		[Obsolete("Deprecated. Use InitState() function or Random.state property instead.")]
		public static int seed { get { return (int)s_State.s0; } set { InitState(value); } }

		public static State state { get { return s_State; } set { s_State = value; } }

		// 0 to 1, both included.
		public static float value { get { return (NextUInt() & 0x7FFFFFu) / 8388607f; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static int Range(int min, int max)
		{
			if (min == max)
				return min;
			if (max > min)
				return min + (int)(NextUInt() % (uint)(max - min));
			return min - (int)(NextUInt() % (uint)(min - max));
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = value * Mathf.PI * 2f;
				float r = (float)Math.Sqrt(value);
				return new Vector2((float)Math.Cos(angle) * r, (float)Math.Sin(angle) * r);
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = value * 2f - 1f, angle = value * Mathf.PI * 2f;
				float r = (float)Math.Sqrt(1f - z * z);
				return new Vector3((float)Math.Cos(angle) * r, (float)Math.Sin(angle) * r, z);
			}
		}

		public static Vector3 insideUnitSphere { get { return onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0); } }
	}
}
