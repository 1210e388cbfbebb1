// Stand-in for Unity's UnityEngine.Mathf (engine host): real math.
using System;

namespace UnityEngine
{
	/// <summary>Float math helpers as Unity's Mathf.</summary>
	public static class Mathf
	{
		/// <summary>Pi.</summary>
		public const float PI = (float)Math.PI;
		/// <summary>Positive infinity.</summary>
		public const float Infinity = float.PositiveInfinity;
		/// <summary>Degrees to radians.</summary>
		public const float Deg2Rad = PI / 180f;
		/// <summary>Radians to degrees.</summary>
		public const float Rad2Deg = 180f / PI;
		/// <summary>Smallest positive float.</summary>
		public static readonly float Epsilon = float.Epsilon;

		/// <summary>Sine.</summary>
		public static float Sin(float a_f) { return (float)Math.Sin(a_f); }
		/// <summary>Cosine.</summary>
		public static float Cos(float a_f) { return (float)Math.Cos(a_f); }
		/// <summary>Tangent.</summary>
		public static float Tan(float a_f) { return (float)Math.Tan(a_f); }
		/// <summary>Arc sine.</summary>
		public static float Asin(float a_f) { return (float)Math.Asin(a_f); }
		/// <summary>Arc cosine.</summary>
		public static float Acos(float a_f) { return (float)Math.Acos(a_f); }
		/// <summary>Arc tangent.</summary>
		public static float Atan(float a_f) { return (float)Math.Atan(a_f); }
		/// <summary>Arc tangent of y/x.</summary>
		public static float Atan2(float a_y, float a_x) { return (float)Math.Atan2(a_y, a_x); }
		/// <summary>Square root.</summary>
		public static float Sqrt(float a_f) { return (float)Math.Sqrt(a_f); }
		/// <summary>Absolute value.</summary>
		public static float Abs(float a_f) { return Math.Abs(a_f); }
		/// <summary>Absolute value.</summary>
		public static int Abs(int a_i) { return Math.Abs(a_i); }
		/// <summary>Smaller value.</summary>
		public static float Min(float a_a, float a_b) { return a_a < a_b ? a_a : a_b; }
		/// <summary>Smaller value.</summary>
		public static int Min(int a_a, int a_b) { return a_a < a_b ? a_a : a_b; }
		/// <summary>Larger value.</summary>
		public static float Max(float a_a, float a_b) { return a_a > a_b ? a_a : a_b; }
		/// <summary>Larger value.</summary>
		public static int Max(int a_a, int a_b) { return a_a > a_b ? a_a : a_b; }
		/// <summary>Power.</summary>
		public static float Pow(float a_f, float a_p) { return (float)Math.Pow(a_f, a_p); }
		/// <summary>Logarithm in a base.</summary>
		public static float Log(float a_f, float a_p) { return (float)Math.Log(a_f, a_p); }
		/// <summary>Floor.</summary>
		public static float Floor(float a_f) { return (float)Math.Floor(a_f); }
		/// <summary>Round half to even, as Unity.</summary>
		public static float Round(float a_f) { return (float)Math.Round(a_f); }
		/// <summary>Ceiling as int.</summary>
		public static int CeilToInt(float a_f) { return (int)Math.Ceiling(a_f); }
		/// <summary>Floor as int.</summary>
		public static int FloorToInt(float a_f) { return (int)Math.Floor(a_f); }
		/// <summary>Round as int.</summary>
		public static int RoundToInt(float a_f) { return (int)Math.Round(a_f); }
		/// <summary>1 for positive or zero, -1 for negative.</summary>
		public static float Sign(float a_f) { return a_f >= 0f ? 1f : -1f; }
		/// <summary>Clamps between min and max.</summary>
		public static float Clamp(float a_v, float a_min, float a_max) { return a_v < a_min ? a_min : (a_v > a_max ? a_max : a_v); }
		/// <summary>Clamps between min and max.</summary>
		public static int Clamp(int a_v, int a_min, int a_max) { return a_v < a_min ? a_min : (a_v > a_max ? a_max : a_v); }
		/// <summary>Clamps between 0 and 1.</summary>
		public static float Clamp01(float a_v) { return Clamp(a_v, 0f, 1f); }
		/// <summary>Linear interpolation, t clamped.</summary>
		public static float Lerp(float a_a, float a_b, float a_t) { return a_a + (a_b - a_a) * Clamp01(a_t); }
		/// <summary>Linear interpolation.</summary>
		public static float LerpUnclamped(float a_a, float a_b, float a_t) { return a_a + (a_b - a_a) * a_t; }
		/// <summary>Interpolates angles in degrees the short way.</summary>
		public static float LerpAngle(float a_a, float a_b, float a_t)
		{
			float l_d = Repeat(a_b - a_a, 360f);
			if (l_d > 180f) { l_d -= 360f; }
			return a_a + l_d * Clamp01(a_t);
		}
		/// <summary>Fraction of value between a and b.</summary>
		public static float InverseLerp(float a_a, float a_b, float a_v)
		{
			return a_a != a_b ? Clamp01((a_v - a_a) / (a_b - a_a)) : 0f;
		}
		/// <summary>Compares with a small tolerance.</summary>
		public static bool Approximately(float a_a, float a_b)
		{
			return Abs(a_b - a_a) < Max(1E-06f * Max(Abs(a_a), Abs(a_b)), Epsilon * 8f);
		}
		/// <summary>Wraps t into [0, length).</summary>
		public static float Repeat(float a_t, float a_length)
		{
			return Clamp(a_t - Floor(a_t / a_length) * a_length, 0f, a_length);
		}

		static float Fade(float a_t) { return a_t * a_t * a_t * (a_t * (a_t * 6f - 15f) + 10f); }

		static float Grad(int a_x, int a_y, float a_dx, float a_dy)
		{
			uint l_h = (uint)a_x * 0x8da6b343u ^ (uint)a_y * 0xd8163841u;
			l_h ^= l_h >> 13;
			l_h *= 0x5bd1e995u;
			l_h ^= l_h >> 15;
			float l_ang = (l_h & 0xffff) * (2f * PI / 65536f);
			return Cos(l_ang) * a_dx + Sin(l_ang) * a_dy;
		}
	}
}
