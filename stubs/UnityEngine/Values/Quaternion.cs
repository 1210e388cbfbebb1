// Stand-in for Unity's UnityEngine.Quaternion (engine host): real math, nothing drawn.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>A rotation as Unity's Quaternion (Euler order Z, X, Y; left-handed).</summary>
	[Serializable]
	public struct Quaternion : IEquatable<Quaternion>
	{
		/// <summary>Components.</summary>
		public float x, y, z, w;

		/// <summary>Builds a quaternion.</summary>
		public Quaternion(float a_x, float a_y, float a_z, float a_w) { x = a_x; y = a_y; z = a_z; w = a_w; }

		/// <summary>Component by index 0..3.</summary>
		public float this[int a_i]
		{
			get { switch (a_i) { case 0: return x; case 1: return y; case 2: return z; case 3: return w; default: throw new IndexOutOfRangeException("Invalid Quaternion index!"); } }
			set { switch (a_i) { case 0: x = value; break; case 1: y = value; break; case 2: z = value; break; case 3: w = value; break; default: throw new IndexOutOfRangeException("Invalid Quaternion index!"); } }
		}

		/// <summary>No rotation.</summary>
		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		/// <summary>Euler angles in degrees, each in [0, 360).</summary>
		public Vector3 eulerAngles
		{
			get
			{
				Quaternion q = Normalize(this);
				float l_sinX = 2f * (q.w * q.x - q.y * q.z);
				float l_ex, l_ey, l_ez;
				if (Math.Abs(l_sinX) > 0.99999f)
				{
					l_ex = (float)Math.Sign(l_sinX) * 90f;
					l_ey = (float)Math.Atan2(-2f * (q.x * q.z - q.w * q.y), 1f - 2f * (q.y * q.y + q.z * q.z)) * Mathf.Rad2Deg;
					l_ez = 0f;
				}
				else
				{
					l_ex = (float)Math.Asin(l_sinX) * Mathf.Rad2Deg;
					l_ey = (float)Math.Atan2(2f * (q.w * q.y + q.x * q.z), 1f - 2f * (q.x * q.x + q.y * q.y)) * Mathf.Rad2Deg;
					l_ez = (float)Math.Atan2(2f * (q.w * q.z + q.x * q.y), 1f - 2f * (q.x * q.x + q.z * q.z)) * Mathf.Rad2Deg;
				}
				return new Vector3(Wrap(l_ex), Wrap(l_ey), Wrap(l_ez));
			}
			set { this = Euler(value); }
		}

		/// <summary>Unit quaternion in the same direction.</summary>
		public Quaternion normalized { get { return Normalize(this); } }

		static float Wrap(float a_a)
		{
			// This wraps strictly into [0, 360). Unity's getter instead turns angles within about
			// 0.0057 degrees of 0 or 360 into small negatives. For example, -0.001 gives 359.999
			// here but stays -0.001 in Unity.
			a_a %= 360f;
			if (a_a < 0f) { a_a += 360f; }
			return a_a >= 360f ? 0f : a_a;
		}

		/// <summary>Sets the components.</summary>
		public void Set(float a_x, float a_y, float a_z, float a_w) { x = a_x; y = a_y; z = a_z; w = a_w; }

		/// <summary>Unit quaternion.</summary>
		public static Quaternion Normalize(Quaternion a_q)
		{
			float l_m = (float)Math.Sqrt(Dot(a_q, a_q));
			return l_m < Mathf.Epsilon ? identity : new Quaternion(a_q.x / l_m, a_q.y / l_m, a_q.z / l_m, a_q.w / l_m);
		}
		/// <summary>Dot product.</summary>
		public static float Dot(Quaternion a_a, Quaternion a_b) { return a_a.x * a_b.x + a_a.y * a_b.y + a_a.z * a_b.z + a_a.w * a_b.w; }

		/// <summary>Rotation from Euler angles in degrees (z, then x, then y).</summary>
		public static Quaternion Euler(float a_x, float a_y, float a_z)
		{
			float l_hx = a_x * Mathf.Deg2Rad * 0.5f, l_hy = a_y * Mathf.Deg2Rad * 0.5f, l_hz = a_z * Mathf.Deg2Rad * 0.5f;
			float cx = (float)Math.Cos(l_hx), sx = (float)Math.Sin(l_hx);
			float cy = (float)Math.Cos(l_hy), sy = (float)Math.Sin(l_hy);
			float cz = (float)Math.Cos(l_hz), sz = (float)Math.Sin(l_hz);
			return new Quaternion(
				cy * sx * cz + sy * cx * sz,
				sy * cx * cz - cy * sx * sz,
				cy * cx * sz - sy * sx * cz,
				cy * cx * cz + sy * sx * sz);
		}
		/// <summary>Rotation from Euler angles in degrees.</summary>
		public static Quaternion Euler(Vector3 a_e) { return Euler(a_e.x, a_e.y, a_e.z); }

		/// <summary>Rotation of an angle in degrees around an axis.</summary>
		public static Quaternion AngleAxis(float a_angle, Vector3 a_axis)
		{
			Vector3 l_n = a_axis.normalized;
			float l_h = a_angle * Mathf.Deg2Rad * 0.5f;
			float l_s = (float)Math.Sin(l_h);
			return new Quaternion(l_n.x * l_s, l_n.y * l_s, l_n.z * l_s, (float)Math.Cos(l_h));
		}

		/// <summary>Rotation turning forward to a direction, up towards a vector.</summary>
		public static Quaternion LookRotation(Vector3 a_fwd, Vector3 a_up)
		{
			Vector3 f = a_fwd.normalized;
			// A zero forward vector silently gives identity here. Unity also returns identity but
			// logs that the look rotation viewing vector is zero.
			if (f.sqrMagnitude < 1E-10f) { return identity; }
			Vector3 r = Vector3.Cross(a_up, f);
			if (r.sqrMagnitude < 1E-10f) { return FromToRotation(Vector3.forward, f); }
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			float l_tr = r.x + u.y + f.z;
			Quaternion q;
			if (l_tr > 0f)
			{
				float s = (float)Math.Sqrt(l_tr + 1f) * 2f;
				q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			}
			else if (r.x > u.y && r.x > f.z)
			{
				float s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
				q = new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			else if (u.y > f.z)
			{
				float s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
				q = new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
				q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s);
			}
			return Normalize(q);
		}
		/// <summary>Rotation turning forward to a direction, up = world up.</summary>
		public static Quaternion LookRotation(Vector3 a_fwd) { return LookRotation(a_fwd, Vector3.up); }

		/// <summary>Shortest rotation from one direction to another.</summary>
		public static Quaternion FromToRotation(Vector3 a_from, Vector3 a_to)
		{
			Vector3 a = a_from.normalized, b = a_to.normalized;
			float l_d = Vector3.Dot(a, b);
			if (l_d < -0.999999f)
			{
				Vector3 l_axis = Vector3.Cross(Vector3.right, a);
				if (l_axis.sqrMagnitude < 1E-06f) { l_axis = Vector3.Cross(Vector3.up, a); }
				return AngleAxis(180f, l_axis);
			}
			Vector3 c = Vector3.Cross(a, b);
			return Normalize(new Quaternion(c.x, c.y, c.z, 1f + l_d));
		}

		/// <summary>Inverse rotation.</summary>
		public static Quaternion Inverse(Quaternion a_q)
		{
			float l_n = Dot(a_q, a_q);
			if (l_n < Mathf.Epsilon) { return identity; }
			return new Quaternion(-a_q.x / l_n, -a_q.y / l_n, -a_q.z / l_n, a_q.w / l_n);
		}

		/// <summary>Angle in degrees between rotations.</summary>
		public static float Angle(Quaternion a_a, Quaternion a_b)
		{
			// This stub normalises both inputs before taking the dot product. Unity's Angle uses
			// the raw dot of the given quaternions, so the two give different angles for non-unit
			// quaternions.
			float l_d = Math.Min(Math.Abs(Dot(Normalize(a_a), Normalize(a_b))), 1f);
			return l_d > 0.999999f ? 0f : (float)Math.Acos(l_d) * 2f * Mathf.Rad2Deg;
		}

		/// <summary>Spherical interpolation, t clamped.</summary>
		public static Quaternion Slerp(Quaternion a_a, Quaternion a_b, float a_t) { return SlerpUnclamped(a_a, a_b, Mathf.Clamp01(a_t)); }
		/// <summary>Spherical interpolation.</summary>
		public static Quaternion SlerpUnclamped(Quaternion a_a, Quaternion a_b, float a_t)
		{
			float l_d = Dot(a_a, a_b);
			if (l_d < 0f) { l_d = -l_d; a_b = new Quaternion(-a_b.x, -a_b.y, -a_b.z, -a_b.w); }
			float l_ka, l_kb;
			if (l_d > 0.9995f) { l_ka = 1f - a_t; l_kb = a_t; }
			else
			{
				float l_th = (float)Math.Acos(l_d), l_s = (float)Math.Sin(l_th);
				l_ka = (float)Math.Sin((1f - a_t) * l_th) / l_s;
				l_kb = (float)Math.Sin(a_t * l_th) / l_s;
			}
			return Normalize(new Quaternion(a_a.x * l_ka + a_b.x * l_kb, a_a.y * l_ka + a_b.y * l_kb, a_a.z * l_ka + a_b.z * l_kb, a_a.w * l_ka + a_b.w * l_kb));
		}
		/// <summary>Normalised linear interpolation, t clamped.</summary>
		public static Quaternion Lerp(Quaternion a_a, Quaternion a_b, float a_t) { return LerpUnclamped(a_a, a_b, Mathf.Clamp01(a_t)); }
		/// <summary>Normalised linear interpolation.</summary>
		public static Quaternion LerpUnclamped(Quaternion a_a, Quaternion a_b, float a_t)
		{
			if (Dot(a_a, a_b) < 0f) { a_b = new Quaternion(-a_b.x, -a_b.y, -a_b.z, -a_b.w); }
			return Normalize(new Quaternion(a_a.x + (a_b.x - a_a.x) * a_t, a_a.y + (a_b.y - a_a.y) * a_t, a_a.z + (a_b.z - a_a.z) * a_t, a_a.w + (a_b.w - a_a.w) * a_t));
		}

		/// <summary>Combined rotation (rhs first, then lhs).</summary>
		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		/// <summary>Rotates a vector.</summary>
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
			float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2, xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
			float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
				(xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
				(xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
		}
		/// <summary>Same rotation within Unity's tolerance.</summary>
		public static bool operator ==(Quaternion a_a, Quaternion a_b) { return Dot(a_a, a_b) > 0.999999f; }
		/// <summary>Not the same rotation.</summary>
		public static bool operator !=(Quaternion a_a, Quaternion a_b) { return !(a_a == a_b); }

		/// <summary>Exact equality.</summary>
		public bool Equals(Quaternion a_o) { return x.Equals(a_o.x) && y.Equals(a_o.y) && z.Equals(a_o.z) && w.Equals(a_o.w); }
		/// <summary>Exact equality.</summary>
		public override bool Equals(object a_o) { return a_o is Quaternion && Equals((Quaternion)a_o); }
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
