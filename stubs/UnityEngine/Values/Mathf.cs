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
		/// <summary>Negative infinity.</summary>
		public const float NegativeInfinity = float.NegativeInfinity;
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
		/// <summary>Smallest value.</summary>
		public static float Min(params float[] a_values)
		{
			if (a_values.Length == 0) { return 0f; }
			float l_m = a_values[0];
			for (int i = 1; i < a_values.Length; i++) { if (a_values[i] < l_m) { l_m = a_values[i]; } }
			return l_m;
		}
		/// <summary>Smaller value.</summary>
		public static int Min(int a_a, int a_b) { return a_a < a_b ? a_a : a_b; }
		/// <summary>Smallest value.</summary>
		public static int Min(params int[] a_values)
		{
			if (a_values.Length == 0) { return 0; }
			int l_m = a_values[0];
			for (int i = 1; i < a_values.Length; i++) { if (a_values[i] < l_m) { l_m = a_values[i]; } }
			return l_m;
		}
		/// <summary>Larger value.</summary>
		public static float Max(float a_a, float a_b) { return a_a > a_b ? a_a : a_b; }
		/// <summary>Largest value.</summary>
		public static float Max(params float[] a_values)
		{
			if (a_values.Length == 0) { return 0f; }
			float l_m = a_values[0];
			for (int i = 1; i < a_values.Length; i++) { if (a_values[i] > l_m) { l_m = a_values[i]; } }
			return l_m;
		}
		/// <summary>Larger value.</summary>
		public static int Max(int a_a, int a_b) { return a_a > a_b ? a_a : a_b; }
		/// <summary>Largest value.</summary>
		public static int Max(params int[] a_values)
		{
			if (a_values.Length == 0) { return 0; }
			int l_m = a_values[0];
			for (int i = 1; i < a_values.Length; i++) { if (a_values[i] > l_m) { l_m = a_values[i]; } }
			return l_m;
		}
		/// <summary>Power.</summary>
		public static float Pow(float a_f, float a_p) { return (float)Math.Pow(a_f, a_p); }
		/// <summary>e to the power.</summary>
		public static float Exp(float a_p) { return (float)Math.Exp(a_p); }
		/// <summary>Logarithm in a base.</summary>
		public static float Log(float a_f, float a_p) { return (float)Math.Log(a_f, a_p); }
		/// <summary>Natural logarithm.</summary>
		public static float Log(float a_f) { return (float)Math.Log(a_f); }
		/// <summary>Base 10 logarithm.</summary>
		public static float Log10(float a_f) { return (float)Math.Log10(a_f); }
		/// <summary>Ceiling.</summary>
		public static float Ceil(float a_f) { return (float)Math.Ceiling(a_f); }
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
		/// <summary>Moves towards a target by at most a step.</summary>
		public static float MoveTowards(float a_cur, float a_target, float a_maxDelta)
		{
			if (Abs(a_target - a_cur) <= a_maxDelta) { return a_target; }
			return a_cur + Sign(a_target - a_cur) * a_maxDelta;
		}
		/// <summary>Moves an angle towards a target angle.</summary>
		public static float MoveTowardsAngle(float a_cur, float a_target, float a_maxDelta)
		{
			float l_d = DeltaAngle(a_cur, a_target);
			if (-a_maxDelta < l_d && l_d < a_maxDelta) { return a_target; }
			return MoveTowards(a_cur, a_cur + l_d, a_maxDelta);
		}
		/// <summary>Hermite smooth step.</summary>
		public static float SmoothStep(float a_from, float a_to, float a_t)
		{
			a_t = Clamp01(a_t);
			a_t = -2f * a_t * a_t * a_t + 3f * a_t * a_t;
			return a_to * a_t + a_from * (1f - a_t);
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
		/// <summary>Critically damped spring towards a target.</summary>
		public static float SmoothDamp(float a_cur, float a_target, ref float a_vel, float a_time, float a_maxSpeed, float a_dt)
		{
			a_time = Max(0.0001f, a_time);
			float l_omega = 2f / a_time;
			float l_x = l_omega * a_dt;
			float l_exp = 1f / (1f + l_x + 0.48f * l_x * l_x + 0.235f * l_x * l_x * l_x);
			float l_change = a_cur - a_target;
			float l_orig = a_target;
			float l_maxChange = a_maxSpeed * a_time;
			l_change = Clamp(l_change, -l_maxChange, l_maxChange);
			a_target = a_cur - l_change;
			float l_temp = (a_vel + l_omega * l_change) * a_dt;
			a_vel = (a_vel - l_omega * l_temp) * l_exp;
			float l_out = a_target + (l_change + l_temp) * l_exp;
			if (l_orig - a_cur > 0f == l_out > l_orig)
			{
				l_out = l_orig;
				a_vel = (l_out - l_orig) / a_dt;
			}
			return l_out;
		}
		/// <summary>SmoothDamp with no speed limit, using Time.deltaTime.</summary>
		public static float SmoothDamp(float a_cur, float a_target, ref float a_vel, float a_time)
		{
			return SmoothDamp(a_cur, a_target, ref a_vel, a_time, Infinity, Time.deltaTime);
		}
		/// <summary>SmoothDamp using Time.deltaTime.</summary>
		public static float SmoothDamp(float a_cur, float a_target, ref float a_vel, float a_time, float a_maxSpeed)
		{
			return SmoothDamp(a_cur, a_target, ref a_vel, a_time, a_maxSpeed, Time.deltaTime);
		}
		/// <summary>SmoothDamp for angles in degrees.</summary>
		public static float SmoothDampAngle(float a_cur, float a_target, ref float a_vel, float a_time)
		{
			a_target = a_cur + DeltaAngle(a_cur, a_target);
			return SmoothDamp(a_cur, a_target, ref a_vel, a_time);
		}
		/// <summary>Wraps t into [0, length).</summary>
		public static float Repeat(float a_t, float a_length)
		{
			return Clamp(a_t - Floor(a_t / a_length) * a_length, 0f, a_length);
		}
		/// <summary>Bounces t between 0 and length.</summary>
		public static float PingPong(float a_t, float a_length)
		{
			a_t = Repeat(a_t, a_length * 2f);
			return a_length - Abs(a_t - a_length);
		}
		/// <summary>Shortest difference between two angles in degrees.</summary>
		public static float DeltaAngle(float a_cur, float a_target)
		{
			float l_d = Repeat(a_target - a_cur, 360f);
			if (l_d > 180f) { l_d -= 360f; }
			return l_d;
		}
		/// <summary>Whether a value is a power of two.</summary>
		public static bool IsPowerOfTwo(int a_v) { return a_v > 0 && (a_v & (a_v - 1)) == 0; }
		/// <summary>Nearest power of two.</summary>
		public static int ClosestPowerOfTwo(int a_v)
		{
			if (a_v <= 1) { return 1; }
			int l_hi = NextPowerOfTwo(a_v);
			int l_lo = l_hi >> 1;
			return (a_v - l_lo) < (l_hi - a_v) ? l_lo : l_hi;
		}
		/// <summary>Next power of two at or above the value.</summary>
		public static int NextPowerOfTwo(int a_v)
		{
			int l_p = 1;
			while (l_p < a_v) { l_p <<= 1; }
			return l_p;
		}
		/// <summary>2D gradient noise in [0, 1] (own lattice hash).</summary>
		public static float PerlinNoise(float a_x, float a_y)
		{
			int l_xi = FloorToInt(a_x), l_yi = FloorToInt(a_y);
			float l_xf = a_x - l_xi, l_yf = a_y - l_yi;
			float l_u = Fade(l_xf), l_v = Fade(l_yf);
			float l_a = Grad(l_xi, l_yi, l_xf, l_yf);
			float l_b = Grad(l_xi + 1, l_yi, l_xf - 1f, l_yf);
			float l_c = Grad(l_xi, l_yi + 1, l_xf, l_yf - 1f);
			float l_d = Grad(l_xi + 1, l_yi + 1, l_xf - 1f, l_yf - 1f);
			float l_n = LerpUnclamped(LerpUnclamped(l_a, l_b, l_u), LerpUnclamped(l_c, l_d, l_u), l_v);
			return Clamp01(l_n * 0.7071f + 0.5f);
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
