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

		/// <summary>Luminance-like gray value.</summary>
		public float grayscale { get { return 0.299f * r + 0.587f * g + 0.114f * b; } }
		/// <summary>Largest of r, g, b.</summary>
		public float maxColorComponent { get { return Math.Max(Math.Max(r, g), b); } }

		/// <summary>Linear interpolation, t clamped.</summary>
		public static Color Lerp(Color a_a, Color a_b, float a_t) { return LerpUnclamped(a_a, a_b, Mathf.Clamp01(a_t)); }
		/// <summary>Linear interpolation.</summary>
		public static Color LerpUnclamped(Color a_a, Color a_b, float a_t)
		{
			return new Color(a_a.r + (a_b.r - a_a.r) * a_t, a_a.g + (a_b.g - a_a.g) * a_t, a_a.b + (a_b.b - a_a.b) * a_t, a_a.a + (a_b.a - a_a.a) * a_t);
		}

		/// <summary>Colour from hue, saturation, value in [0, 1].</summary>
		public static Color HSVToRGB(float a_h, float a_s, float a_v)
		{
			if (a_s <= 0f) { return new Color(a_v, a_v, a_v, 1f); }
			float l_h = (a_h - (float)Math.Floor(a_h)) * 6f;
			int l_i = (int)Math.Floor(l_h);
			float l_f = l_h - l_i;
			float p = a_v * (1f - a_s), q = a_v * (1f - a_s * l_f), t = a_v * (1f - a_s * (1f - l_f));
			switch (l_i % 6)
			{
				case 0: return new Color(a_v, t, p, 1f);
				case 1: return new Color(q, a_v, p, 1f);
				case 2: return new Color(p, a_v, t, 1f);
				case 3: return new Color(p, q, a_v, 1f);
				case 4: return new Color(t, p, a_v, 1f);
				default: return new Color(a_v, p, q, 1f);
			}
		}

		/// <summary>Hue, saturation, value in [0, 1] of a colour.</summary>
		public static void RGBToHSV(Color a_c, out float a_h, out float a_s, out float a_v)
		{
			float l_max = a_c.maxColorComponent, l_min = Math.Min(Math.Min(a_c.r, a_c.g), a_c.b), l_d = l_max - l_min;
			a_v = l_max;
			a_s = l_max > 0f ? l_d / l_max : 0f;
			if (l_d <= 0f) { a_h = 0f; return; }
			if (l_max == a_c.r) { a_h = (a_c.g - a_c.b) / l_d; }
			else if (l_max == a_c.g) { a_h = 2f + (a_c.b - a_c.r) / l_d; }
			else { a_h = 4f + (a_c.r - a_c.g) / l_d; }
			a_h /= 6f;
			if (a_h < 0f) { a_h += 1f; }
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
