// Stand-in for Unity's UnityEngine.Vector3 (engine host): real math, nothing drawn.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>A 3D vector as Unity's Vector3.</summary>
	[Serializable]
	public struct Vector3 : IEquatable<Vector3>
	{
		/// <summary>Components.</summary>
		public float x, y, z;

		/// <summary>Builds a vector.</summary>
		public Vector3(float a_x, float a_y, float a_z) { x = a_x; y = a_y; z = a_z; }
		/// <summary>Builds a vector with z = 0.</summary>
		public Vector3(float a_x, float a_y) { x = a_x; y = a_y; z = 0f; }

		/// <summary>Component by index 0..2.</summary>
		public float this[int a_i]
		{
			get { switch (a_i) { case 0: return x; case 1: return y; case 2: return z; default: throw new IndexOutOfRangeException("Invalid Vector3 index!"); } }
			set { switch (a_i) { case 0: x = value; break; case 1: y = value; break; case 2: z = value; break; default: throw new IndexOutOfRangeException("Invalid Vector3 index!"); } }
		}

		/// <summary>(0,0,0).</summary>
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		/// <summary>(1,1,1).</summary>
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		/// <summary>(0,1,0).</summary>
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		/// <summary>(0,-1,0).</summary>
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		/// <summary>(-1,0,0).</summary>
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		/// <summary>(1,0,0).</summary>
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		/// <summary>(0,0,1).</summary>
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		/// <summary>(0,0,-1).</summary>
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

		/// <summary>Length.</summary>
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		/// <summary>Squared length.</summary>
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		/// <summary>Unit vector in the same direction (zero when tiny).</summary>
		public Vector3 normalized { get { return Normalize(this); } }

		/// <summary>Sets the components.</summary>
		public void Set(float a_x, float a_y, float a_z) { x = a_x; y = a_y; z = a_z; }
		/// <summary>Makes this a unit vector.</summary>
		public void Normalize() { this = Normalize(this); }

		/// <summary>Unit vector (zero when tiny).</summary>
		public static Vector3 Normalize(Vector3 a_v)
		{
			float l_m = a_v.magnitude;
			return l_m > 1E-05f ? a_v / l_m : zero;
		}
		/// <summary>Dot product.</summary>
		public static float Dot(Vector3 a_a, Vector3 a_b) { return a_a.x * a_b.x + a_a.y * a_b.y + a_a.z * a_b.z; }
		/// <summary>Cross product.</summary>
		public static Vector3 Cross(Vector3 a_a, Vector3 a_b)
		{
			return new Vector3(a_a.y * a_b.z - a_a.z * a_b.y, a_a.z * a_b.x - a_a.x * a_b.z, a_a.x * a_b.y - a_a.y * a_b.x);
		}
		/// <summary>Distance between points.</summary>
		public static float Distance(Vector3 a_a, Vector3 a_b) { return (a_a - a_b).magnitude; }
		/// <summary>Component-wise product.</summary>
		public static Vector3 Scale(Vector3 a_a, Vector3 a_b) { return new Vector3(a_a.x * a_b.x, a_a.y * a_b.y, a_a.z * a_b.z); }
		/// <summary>Component-wise minimum.</summary>
		public static Vector3 Min(Vector3 a_a, Vector3 a_b) { return new Vector3(Math.Min(a_a.x, a_b.x), Math.Min(a_a.y, a_b.y), Math.Min(a_a.z, a_b.z)); }
		/// <summary>Component-wise maximum.</summary>
		public static Vector3 Max(Vector3 a_a, Vector3 a_b) { return new Vector3(Math.Max(a_a.x, a_b.x), Math.Max(a_a.y, a_b.y), Math.Max(a_a.z, a_b.z)); }
		/// <summary>Linear interpolation, t clamped.</summary>
		public static Vector3 Lerp(Vector3 a_a, Vector3 a_b, float a_t) { return LerpUnclamped(a_a, a_b, Mathf.Clamp01(a_t)); }
		/// <summary>Linear interpolation.</summary>
		public static Vector3 LerpUnclamped(Vector3 a_a, Vector3 a_b, float a_t)
		{
			return new Vector3(a_a.x + (a_b.x - a_a.x) * a_t, a_a.y + (a_b.y - a_a.y) * a_t, a_a.z + (a_b.z - a_a.z) * a_t);
		}
		/// <summary>Spherical interpolation of directions, t clamped.</summary>
		public static Vector3 Slerp(Vector3 a_a, Vector3 a_b, float a_t)
		{
			a_t = Mathf.Clamp01(a_t);
			float l_ma = a_a.magnitude, l_mb = a_b.magnitude;
			if (l_ma < 1E-06f || l_mb < 1E-06f) { return LerpUnclamped(a_a, a_b, a_t); }
			Vector3 l_na = a_a / l_ma, l_nb = a_b / l_mb;
			float l_ang = (float)Math.Acos(Mathf.Clamp(Dot(l_na, l_nb), -1f, 1f));
			float l_mag = Mathf.LerpUnclamped(l_ma, l_mb, a_t);
			if (l_ang < 1E-05f) { return LerpUnclamped(l_na, l_nb, a_t).normalized * l_mag; }
			Vector3 l_axis = Cross(l_na, l_nb);
			if (l_axis.sqrMagnitude < 1E-10f)
			{
				l_axis = Cross(l_na, Math.Abs(l_na.x) < 0.9f ? right : up);
			}
			return Quaternion.AngleAxis(l_ang * a_t * Mathf.Rad2Deg, l_axis) * l_na * l_mag;
		}
		/// <summary>Unsigned angle in degrees.</summary>
		public static float Angle(Vector3 a_a, Vector3 a_b)
		{
			float l_den = (float)Math.Sqrt(a_a.sqrMagnitude * a_b.sqrMagnitude);
			if (l_den < 1E-15f) { return 0f; }
			return (float)Math.Acos(Mathf.Clamp(Dot(a_a, a_b) / l_den, -1f, 1f)) * Mathf.Rad2Deg;
		}
		/// <summary>Vector with its length clamped.</summary>
		public static Vector3 ClampMagnitude(Vector3 a_v, float a_max)
		{
			return a_v.sqrMagnitude > a_max * a_max ? a_v.normalized * a_max : a_v;
		}
		/// <summary>Squared length.</summary>
		public static float SqrMagnitude(Vector3 a_v) { return a_v.sqrMagnitude; }

		/// <summary>Sum.</summary>
		public static Vector3 operator +(Vector3 a_a, Vector3 a_b) { return new Vector3(a_a.x + a_b.x, a_a.y + a_b.y, a_a.z + a_b.z); }
		/// <summary>Difference.</summary>
		public static Vector3 operator -(Vector3 a_a, Vector3 a_b) { return new Vector3(a_a.x - a_b.x, a_a.y - a_b.y, a_a.z - a_b.z); }
		/// <summary>Negation.</summary>
		public static Vector3 operator -(Vector3 a_a) { return new Vector3(-a_a.x, -a_a.y, -a_a.z); }
		/// <summary>Scale.</summary>
		public static Vector3 operator *(Vector3 a_a, float a_d) { return new Vector3(a_a.x * a_d, a_a.y * a_d, a_a.z * a_d); }
		/// <summary>Scale.</summary>
		public static Vector3 operator *(float a_d, Vector3 a_a) { return new Vector3(a_a.x * a_d, a_a.y * a_d, a_a.z * a_d); }
		/// <summary>Divide.</summary>
		public static Vector3 operator /(Vector3 a_a, float a_d) { return new Vector3(a_a.x / a_d, a_a.y / a_d, a_a.z / a_d); }
		/// <summary>Equal within Unity's tolerance (squared distance under 1e-10).</summary>
		public static bool operator ==(Vector3 a_a, Vector3 a_b) { return (a_a - a_b).sqrMagnitude < 9.99999944E-11f; }
		/// <summary>Not equal.</summary>
		public static bool operator !=(Vector3 a_a, Vector3 a_b) { return !(a_a == a_b); }

		/// <summary>Exact equality.</summary>
		public bool Equals(Vector3 a_o) { return x.Equals(a_o.x) && y.Equals(a_o.y) && z.Equals(a_o.z); }
		/// <summary>Exact equality.</summary>
		public override bool Equals(object a_o) { return a_o is Vector3 && Equals((Vector3)a_o); }
		/// <summary>Hash of the components.</summary>
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		/// <summary>"(x, y, z)" with one decimal.</summary>
		public override string ToString() { return ToString("F1"); }
		/// <summary>"(x, y, z)" with a format.</summary>
		public string ToString(string a_fmt)
		{
			CultureInfo l_c = CultureInfo.InvariantCulture;
			return "(" + x.ToString(a_fmt, l_c) + ", " + y.ToString(a_fmt, l_c) + ", " + z.ToString(a_fmt, l_c) + ")";
		}
	}
}
