// Stand-in for Unity's UnityEngine.Random: a seedable xorshift128 generator; float ranges include both ends.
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

		// 0 to 1, both included.
		public static float value { get { return (NextUInt() & 0x7FFFFFu) / 8388607f; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }
	}
}
