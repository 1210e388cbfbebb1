// Stand-in for Unity's UnityEngine.Random (engine host): an own xorshift128 generator, repeatable for a seed.
using System;

namespace UnityEngine
{
	/// <summary>Seedable, repeatable random numbers as Unity's Random.</summary>
	public static class Random
	{
		/// <summary>Generator state, as Unity's Random.State.</summary>
		[Serializable]
		public struct State
		{
			internal uint s0, s1, s2, s3;
		}

		static State s_state = Seeded(Environment.TickCount);
		static int s_seed;

		static State Seeded(int a_seed)
		{
			// Same expansion as the classic xorshift seeding: a 1812433253 linear congruential chain.
			State l_s;
			l_s.s0 = (uint)a_seed;
			l_s.s1 = l_s.s0 * 1812433253u + 1u;
			l_s.s2 = l_s.s1 * 1812433253u + 1u;
			l_s.s3 = l_s.s2 * 1812433253u + 1u;
			return l_s;
		}

		static uint NextUInt()
		{
			uint t = s_state.s0 ^ (s_state.s0 << 11);
			s_state.s0 = s_state.s1;
			s_state.s1 = s_state.s2;
			s_state.s2 = s_state.s3;
			s_state.s3 = s_state.s3 ^ (s_state.s3 >> 19) ^ t ^ (t >> 8);
			return s_state.s3;
		}

		static float NextFloat() { return (NextUInt() & 0x7FFFFFu) / 8388607f; }

		/// <summary>Reseeds the generator.</summary>
		public static void InitState(int a_seed) { s_seed = a_seed; s_state = Seeded(a_seed); }
		/// <summary>The last seed set; setting it reseeds (legacy API).</summary>
		public static int seed { get { return s_seed; } set { InitState(value); } }
		/// <summary>The full generator state.</summary>
		public static State state { get { return s_state; } set { s_state = value; } }

		/// <summary>Random float in [0, 1] inclusive.</summary>
		public static float value { get { return NextFloat(); } }
		/// <summary>Random float in [min, max] inclusive.</summary>
		public static float Range(float a_min, float a_max) { return a_min + (a_max - a_min) * NextFloat(); }
		/// <summary>Random int in [min, max) (min when equal; reversed bounds as Unity).</summary>
		public static int Range(int a_min, int a_max)
		{
			if (a_min == a_max) { return a_min; }
			if (a_min < a_max) { return a_min + (int)(NextUInt() % (uint)((long)a_max - a_min)); }
			return a_min - (int)(NextUInt() % (uint)((long)a_min - a_max));
		}
		/// <summary>Random point inside the unit circle.</summary>
		public static Vector2 insideUnitCircle
		{
			get
			{
				float l_a = Range(0f, 2f * Mathf.PI), l_r = Mathf.Sqrt(NextFloat());
				return new Vector2(Mathf.Cos(l_a) * l_r, Mathf.Sin(l_a) * l_r);
			}
		}
		/// <summary>Random point on the unit sphere.</summary>
		public static Vector3 onUnitSphere
		{
			get
			{
				float l_z = Range(-1f, 1f), l_a = Range(0f, 2f * Mathf.PI), l_r = Mathf.Sqrt(1f - l_z * l_z);
				return new Vector3(Mathf.Cos(l_a) * l_r, Mathf.Sin(l_a) * l_r, l_z);
			}
		}
		/// <summary>Random point inside the unit sphere.</summary>
		public static Vector3 insideUnitSphere { get { return onUnitSphere * (float)Math.Pow(NextFloat(), 1.0 / 3.0); } }
		/// <summary>Random rotation.</summary>
		public static Quaternion rotation
		{
			get
			{
				float u1 = NextFloat(), u2 = Range(0f, 2f * Mathf.PI), u3 = Range(0f, 2f * Mathf.PI);
				float a = Mathf.Sqrt(1f - u1), b = Mathf.Sqrt(u1);
				return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
			}
		}
	}
}
