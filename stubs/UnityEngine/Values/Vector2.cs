// Stand-in for Unity's UnityEngine.Vector2 (engine host): real math, nothing drawn.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>A 2D vector as Unity's Vector2.</summary>
	[Serializable]
	public struct Vector2 : IEquatable<Vector2>
	{
		/// <summary>Components.</summary>
		public float x, y;

		/// <summary>Builds a vector.</summary>
		public Vector2(float a_x, float a_y) { x = a_x; y = a_y; }

		/// <summary>Component by index 0..1.</summary>
		public float this[int a_i]
		{
			get { switch (a_i) { case 0: return x; case 1: return y; default: throw new IndexOutOfRangeException("Invalid Vector2 index!"); } }
			set { switch (a_i) { case 0: x = value; break; case 1: y = value; break; default: throw new IndexOutOfRangeException("Invalid Vector2 index!"); } }
		}

		/// <summary>(0,0).</summary>
		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		/// <summary>(1,1).</summary>
		public static Vector2 one { get { return new Vector2(1f, 1f); } }
		/// <summary>(0,1).</summary>
		public static Vector2 up { get { return new Vector2(0f, 1f); } }
		/// <summary>(0,-1).</summary>
		public static Vector2 down { get { return new Vector2(0f, -1f); } }
		/// <summary>(-1,0).</summary>
		public static Vector2 left { get { return new Vector2(-1f, 0f); } }
		/// <summary>(1,0).</summary>
		public static Vector2 right { get { return new Vector2(1f, 0f); } }

		/// <summary>Length.</summary>
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		/// <summary>Squared length.</summary>
		public float sqrMagnitude { get { return x * x + y * y; } }
		/// <summary>Unit vector (zero when tiny).</summary>
		public Vector2 normalized { get { Vector2 l_v = this; l_v.Normalize(); return l_v; } }

		/// <summary>Sets the components.</summary>
		public void Set(float a_x, float a_y) { x = a_x; y = a_y; }
		/// <summary>Makes this a unit vector.</summary>
		public void Normalize()
		{
			float l_m = magnitude;
			if (l_m > 1E-05f) { x /= l_m; y /= l_m; } else { x = 0f; y = 0f; }
		}

		/// <summary>Dot product.</summary>
		public static float Dot(Vector2 a_a, Vector2 a_b) { return a_a.x * a_b.x + a_a.y * a_b.y; }
		/// <summary>Distance between points.</summary>
		public static float Distance(Vector2 a_a, Vector2 a_b) { return (a_a - a_b).magnitude; }
		/// <summary>Linear interpolation, t clamped.</summary>
		public static Vector2 Lerp(Vector2 a_a, Vector2 a_b, float a_t) { return LerpUnclamped(a_a, a_b, Mathf.Clamp01(a_t)); }
		/// <summary>Linear interpolation.</summary>
		public static Vector2 LerpUnclamped(Vector2 a_a, Vector2 a_b, float a_t) { return new Vector2(a_a.x + (a_b.x - a_a.x) * a_t, a_a.y + (a_b.y - a_a.y) * a_t); }
		/// <summary>Unsigned angle in degrees.</summary>
		public static float Angle(Vector2 a_a, Vector2 a_b)
		{
			float l_den = (float)Math.Sqrt(a_a.sqrMagnitude * a_b.sqrMagnitude);
			if (l_den < 1E-15f) { return 0f; }
			return (float)Math.Acos(Mathf.Clamp(Dot(a_a, a_b) / l_den, -1f, 1f)) * Mathf.Rad2Deg;
		}
		/// <summary>Component-wise minimum.</summary>
		public static Vector2 Min(Vector2 a_a, Vector2 a_b) { return new Vector2(Math.Min(a_a.x, a_b.x), Math.Min(a_a.y, a_b.y)); }
		/// <summary>Component-wise maximum.</summary>
		public static Vector2 Max(Vector2 a_a, Vector2 a_b) { return new Vector2(Math.Max(a_a.x, a_b.x), Math.Max(a_a.y, a_b.y)); }
		/// <summary>Vector with its length clamped.</summary>
		public static Vector2 ClampMagnitude(Vector2 a_v, float a_max) { return a_v.sqrMagnitude > a_max * a_max ? a_v.normalized * a_max : a_v; }

		/// <summary>Sum.</summary>
		public static Vector2 operator +(Vector2 a_a, Vector2 a_b) { return new Vector2(a_a.x + a_b.x, a_a.y + a_b.y); }
		/// <summary>Difference.</summary>
		public static Vector2 operator -(Vector2 a_a, Vector2 a_b) { return new Vector2(a_a.x - a_b.x, a_a.y - a_b.y); }
		/// <summary>Negation.</summary>
		public static Vector2 operator -(Vector2 a_a) { return new Vector2(-a_a.x, -a_a.y); }
		/// <summary>Component-wise product.</summary>
		public static Vector2 operator *(Vector2 a_a, Vector2 a_b) { return new Vector2(a_a.x * a_b.x, a_a.y * a_b.y); }
		/// <summary>Component-wise division.</summary>
		public static Vector2 operator /(Vector2 a_a, Vector2 a_b) { return new Vector2(a_a.x / a_b.x, a_a.y / a_b.y); }
		/// <summary>Scale.</summary>
		public static Vector2 operator *(Vector2 a_a, float a_d) { return new Vector2(a_a.x * a_d, a_a.y * a_d); }
		/// <summary>Scale.</summary>
		public static Vector2 operator *(float a_d, Vector2 a_a) { return new Vector2(a_a.x * a_d, a_a.y * a_d); }
		/// <summary>Divide.</summary>
		public static Vector2 operator /(Vector2 a_a, float a_d) { return new Vector2(a_a.x / a_d, a_a.y / a_d); }
		/// <summary>Equal within Unity's tolerance.</summary>
		public static bool operator ==(Vector2 a_a, Vector2 a_b) { return (a_a - a_b).sqrMagnitude < 9.99999944E-11f; }
		/// <summary>Not equal.</summary>
		public static bool operator !=(Vector2 a_a, Vector2 a_b) { return !(a_a == a_b); }
		/// <summary>Drops z.</summary>
		public static implicit operator Vector2(Vector3 a_v) { return new Vector2(a_v.x, a_v.y); }
		/// <summary>z = 0.</summary>
		public static implicit operator Vector3(Vector2 a_v) { return new Vector3(a_v.x, a_v.y, 0f); }

		/// <summary>Exact equality.</summary>
		public bool Equals(Vector2 a_o) { return x.Equals(a_o.x) && y.Equals(a_o.y); }
		/// <summary>Exact equality.</summary>
		public override bool Equals(object a_o) { return a_o is Vector2 && Equals((Vector2)a_o); }
		/// <summary>Hash of the components.</summary>
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		/// <summary>"(x, y)" with one decimal.</summary>
		public override string ToString() { return ToString("F1"); }
		/// <summary>"(x, y)" with a format.</summary>
		public string ToString(string a_fmt)
		{
			return "(" + x.ToString(a_fmt, CultureInfo.InvariantCulture) + ", " + y.ToString(a_fmt, CultureInfo.InvariantCulture) + ")";
		}
	}
}
