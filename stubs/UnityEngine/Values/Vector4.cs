// Stand-in for Unity's UnityEngine.Vector4 (engine host): real math, nothing drawn.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>A 4D vector as Unity's Vector4.</summary>
	[Serializable]
	public struct Vector4 : IEquatable<Vector4>
	{
		/// <summary>Components.</summary>
		public float x, y, z, w;

		/// <summary>Builds a vector.</summary>
		public Vector4(float a_x, float a_y, float a_z, float a_w) { x = a_x; y = a_y; z = a_z; w = a_w; }
		/// <summary>Builds a vector with w = 0.</summary>
		public Vector4(float a_x, float a_y, float a_z) { x = a_x; y = a_y; z = a_z; w = 0f; }

		/// <summary>Component by index 0..3.</summary>
		public float this[int a_i]
		{
			get { switch (a_i) { case 0: return x; case 1: return y; case 2: return z; case 3: return w; default: throw new IndexOutOfRangeException("Invalid Vector4 index!"); } }
			set { switch (a_i) { case 0: x = value; break; case 1: y = value; break; case 2: z = value; break; case 3: w = value; break; default: throw new IndexOutOfRangeException("Invalid Vector4 index!"); } }
		}

		/// <summary>(0,0,0,0).</summary>
		public static Vector4 zero { get { return new Vector4(0f, 0f, 0f, 0f); } }
		/// <summary>(1,1,1,1).</summary>
		public static Vector4 one { get { return new Vector4(1f, 1f, 1f, 1f); } }
		/// <summary>Length.</summary>
		public float magnitude { get { return (float)Math.Sqrt(Dot(this, this)); } }
		/// <summary>Squared length.</summary>
		public float sqrMagnitude { get { return Dot(this, this); } }
		/// <summary>Unit vector.</summary>
		public Vector4 normalized { get { float l_m = magnitude; return l_m > 1E-05f ? this / l_m : zero; } }

		/// <summary>Dot product.</summary>
		public static float Dot(Vector4 a_a, Vector4 a_b) { return a_a.x * a_b.x + a_a.y * a_b.y + a_a.z * a_b.z + a_a.w * a_b.w; }
		/// <summary>Linear interpolation, t clamped.</summary>
		public static Vector4 Lerp(Vector4 a_a, Vector4 a_b, float a_t) { a_t = Mathf.Clamp01(a_t); return a_a + (a_b - a_a) * a_t; }

		/// <summary>Sum.</summary>
		public static Vector4 operator +(Vector4 a_a, Vector4 a_b) { return new Vector4(a_a.x + a_b.x, a_a.y + a_b.y, a_a.z + a_b.z, a_a.w + a_b.w); }
		/// <summary>Difference.</summary>
		public static Vector4 operator -(Vector4 a_a, Vector4 a_b) { return new Vector4(a_a.x - a_b.x, a_a.y - a_b.y, a_a.z - a_b.z, a_a.w - a_b.w); }
		/// <summary>Negation.</summary>
		public static Vector4 operator -(Vector4 a_a) { return new Vector4(-a_a.x, -a_a.y, -a_a.z, -a_a.w); }
		/// <summary>Scale.</summary>
		public static Vector4 operator *(Vector4 a_a, float a_d) { return new Vector4(a_a.x * a_d, a_a.y * a_d, a_a.z * a_d, a_a.w * a_d); }
		/// <summary>Scale.</summary>
		public static Vector4 operator *(float a_d, Vector4 a_a) { return a_a * a_d; }
		/// <summary>Divide.</summary>
		public static Vector4 operator /(Vector4 a_a, float a_d) { return new Vector4(a_a.x / a_d, a_a.y / a_d, a_a.z / a_d, a_a.w / a_d); }
		/// <summary>Equal within Unity's tolerance.</summary>
		public static bool operator ==(Vector4 a_a, Vector4 a_b) { return (a_a - a_b).sqrMagnitude < 9.99999944E-11f; }
		/// <summary>Not equal.</summary>
		public static bool operator !=(Vector4 a_a, Vector4 a_b) { return !(a_a == a_b); }
		/// <summary>w = 0.</summary>
		public static implicit operator Vector4(Vector3 a_v) { return new Vector4(a_v.x, a_v.y, a_v.z, 0f); }
		/// <summary>Drops w.</summary>
		public static implicit operator Vector3(Vector4 a_v) { return new Vector3(a_v.x, a_v.y, a_v.z); }
		/// <summary>z = w = 0.</summary>
		public static implicit operator Vector4(Vector2 a_v) { return new Vector4(a_v.x, a_v.y, 0f, 0f); }
		/// <summary>Drops z and w.</summary>
		public static implicit operator Vector2(Vector4 a_v) { return new Vector2(a_v.x, a_v.y); }

		/// <summary>Exact equality.</summary>
		public bool Equals(Vector4 a_o) { return x.Equals(a_o.x) && y.Equals(a_o.y) && z.Equals(a_o.z) && w.Equals(a_o.w); }
		/// <summary>Exact equality.</summary>
		public override bool Equals(object a_o) { return a_o is Vector4 && Equals((Vector4)a_o); }
		/// <summary>Hash of the components.</summary>
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
		/// <summary>"(x, y, z, w)" with one decimal.</summary>
		public override string ToString()
		{
			CultureInfo l_c = CultureInfo.InvariantCulture;
			return "(" + x.ToString("F1", l_c) + ", " + y.ToString("F1", l_c) + ", " + z.ToString("F1", l_c) + ", " + w.ToString("F1", l_c) + ")";
		}
	}
}
