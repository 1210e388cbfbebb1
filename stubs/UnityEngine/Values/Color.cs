// Stand-in for Unity's UnityEngine.Color (engine host): real values, nothing drawn.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>An RGBA colour with float channels, as Unity's Color.</summary>
	[Serializable]
	public struct Color : IEquatable<Color>
	{
		/// <summary>Channels.</summary>
		public float r, g, b, a;

		/// <summary>Builds a colour.</summary>
		public Color(float a_r, float a_g, float a_b, float a_a) { r = a_r; g = a_g; b = a_b; a = a_a; }
		/// <summary>Builds an opaque colour.</summary>
		public Color(float a_r, float a_g, float a_b) { r = a_r; g = a_g; b = a_b; a = 1f; }

		/// <summary>Channel by index 0..3.</summary>
		public float this[int a_i]
		{
			get { switch (a_i) { case 0: return r; case 1: return g; case 2: return b; case 3: return a; default: throw new IndexOutOfRangeException("Invalid Color index!"); } }
			set { switch (a_i) { case 0: r = value; break; case 1: g = value; break; case 2: b = value; break; case 3: a = value; break; default: throw new IndexOutOfRangeException("Invalid Color index!"); } }
		}

		/// <summary>Named colours.</summary>
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		/// <summary>Green.</summary>
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		/// <summary>Blue.</summary>
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		/// <summary>White.</summary>
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		/// <summary>Black.</summary>
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		/// <summary>Yellow (Unity's).</summary>
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
		/// <summary>Cyan.</summary>
		public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
		/// <summary>Magenta.</summary>
		public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
		/// <summary>Gray.</summary>
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		/// <summary>Grey.</summary>
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		/// <summary>Fully transparent black.</summary>
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		/// <summary>Linear interpolation, t clamped.</summary>
		public static Color Lerp(Color a_a, Color a_b, float a_t) { return LerpUnclamped(a_a, a_b, Mathf.Clamp01(a_t)); }
		/// <summary>Linear interpolation.</summary>
		public static Color LerpUnclamped(Color a_a, Color a_b, float a_t)
		{
			return new Color(a_a.r + (a_b.r - a_a.r) * a_t, a_a.g + (a_b.g - a_a.g) * a_t, a_a.b + (a_b.b - a_a.b) * a_t, a_a.a + (a_b.a - a_a.a) * a_t);
		}

		/// <summary>Sum.</summary>
		public static Color operator +(Color a_a, Color a_b) { return new Color(a_a.r + a_b.r, a_a.g + a_b.g, a_a.b + a_b.b, a_a.a + a_b.a); }
		/// <summary>Difference.</summary>
		public static Color operator -(Color a_a, Color a_b) { return new Color(a_a.r - a_b.r, a_a.g - a_b.g, a_a.b - a_b.b, a_a.a - a_b.a); }
		/// <summary>Channel-wise product.</summary>
		public static Color operator *(Color a_a, Color a_b) { return new Color(a_a.r * a_b.r, a_a.g * a_b.g, a_a.b * a_b.b, a_a.a * a_b.a); }
		/// <summary>Scale.</summary>
		public static Color operator *(Color a_a, float a_f) { return new Color(a_a.r * a_f, a_a.g * a_f, a_a.b * a_f, a_a.a * a_f); }
		/// <summary>Scale.</summary>
		public static Color operator *(float a_f, Color a_a) { return a_a * a_f; }
		/// <summary>Divide.</summary>
		public static Color operator /(Color a_a, float a_f) { return new Color(a_a.r / a_f, a_a.g / a_f, a_a.b / a_f, a_a.a / a_f); }
		/// <summary>Equal within a small tolerance.</summary>
		public static bool operator ==(Color a_a, Color a_b) { return (Vector4)a_a == (Vector4)a_b; }
		/// <summary>Not equal.</summary>
		public static bool operator !=(Color a_a, Color a_b) { return !(a_a == a_b); }
		/// <summary>As (r, g, b, a).</summary>
		public static implicit operator Vector4(Color a_c) { return new Vector4(a_c.r, a_c.g, a_c.b, a_c.a); }
		/// <summary>From (x, y, z, w).</summary>
		public static implicit operator Color(Vector4 a_v) { return new Color(a_v.x, a_v.y, a_v.z, a_v.w); }

		/// <summary>Exact equality.</summary>
		public bool Equals(Color a_o) { return r.Equals(a_o.r) && g.Equals(a_o.g) && b.Equals(a_o.b) && a.Equals(a_o.a); }
		/// <summary>Exact equality.</summary>
		public override bool Equals(object a_o) { return a_o is Color && Equals((Color)a_o); }
		/// <summary>Hash of the channels.</summary>
		public override int GetHashCode() { return ((Vector4)this).GetHashCode(); }
		/// <summary>"RGBA(r, g, b, a)" with three decimals.</summary>
		public override string ToString()
		{
			CultureInfo l_c = CultureInfo.InvariantCulture;
			return "RGBA(" + r.ToString("F3", l_c) + ", " + g.ToString("F3", l_c) + ", " + b.ToString("F3", l_c) + ", " + a.ToString("F3", l_c) + ")";
		}
	}
}
