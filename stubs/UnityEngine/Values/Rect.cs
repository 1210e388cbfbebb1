// Stand-in for Unity's UnityEngine.Rect (engine host): real values, nothing drawn.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>A 2D rectangle as Unity's Rect.</summary>
	[Serializable]
	public struct Rect : IEquatable<Rect>
	{
		float m_x, m_y, m_w, m_h;

		/// <summary>Builds a rectangle.</summary>
		public Rect(float a_x, float a_y, float a_width, float a_height) { m_x = a_x; m_y = a_y; m_w = a_width; m_h = a_height; }
		/// <summary>Builds a rectangle from position and size.</summary>
		public Rect(Vector2 a_pos, Vector2 a_size) : this(a_pos.x, a_pos.y, a_size.x, a_size.y) { }
		/// <summary>Copies a rectangle.</summary>
		public Rect(Rect a_r) : this(a_r.m_x, a_r.m_y, a_r.m_w, a_r.m_h) { }

		/// <summary>Empty rectangle.</summary>
		public static Rect zero { get { return new Rect(0f, 0f, 0f, 0f); } }

		/// <summary>X position.</summary>
		public float x { get { return m_x; } set { m_x = value; } }
		/// <summary>Y position.</summary>
		public float y { get { return m_y; } set { m_y = value; } }
		/// <summary>Width.</summary>
		public float width { get { return m_w; } set { m_w = value; } }
		/// <summary>Height.</summary>
		public float height { get { return m_h; } set { m_h = value; } }
		/// <summary>Position.</summary>
		public Vector2 position { get { return new Vector2(m_x, m_y); } set { m_x = value.x; m_y = value.y; } }
		/// <summary>Size.</summary>
		public Vector2 size { get { return new Vector2(m_w, m_h); } set { m_w = value.x; m_h = value.y; } }
		/// <summary>Centre.</summary>
		public Vector2 center { get { return new Vector2(m_x + m_w / 2f, m_y + m_h / 2f); } set { m_x = value.x - m_w / 2f; m_y = value.y - m_h / 2f; } }
		/// <summary>Max corner.</summary>
		public Vector2 max { get { return new Vector2(xMax, yMax); } set { xMax = value.x; yMax = value.y; } }
		/// <summary>Left edge (keeps the right edge).</summary>
		public float xMin { get { return Math.Min(m_x, m_x + m_w); } set { float l_o = xMax; m_x = value; m_w = l_o - m_x; } }
		/// <summary>Lower y edge (keeps the upper edge).</summary>
		public float yMin { get { return Math.Min(m_y, m_y + m_h); } set { float l_o = yMax; m_y = value; m_h = l_o - m_y; } }
		/// <summary>Right edge.</summary>
		public float xMax { get { return Math.Max(m_x, m_x + m_w); } set { m_w = value - m_x; } }
		/// <summary>Upper y edge.</summary>
		public float yMax { get { return Math.Max(m_y, m_y + m_h); } set { m_h = value - m_y; } }

		/// <summary>Sets all values.</summary>
		public void Set(float a_x, float a_y, float a_w, float a_h) { m_x = a_x; m_y = a_y; m_w = a_w; m_h = a_h; }
		/// <summary>Whether a point is inside (max edges exclusive).</summary>
		public bool Contains(Vector2 a_p) { return a_p.x >= xMin && a_p.x < xMax && a_p.y >= yMin && a_p.y < yMax; }
		/// <summary>Whether a point is inside (z ignored).</summary>
		public bool Contains(Vector3 a_p) { return Contains(new Vector2(a_p.x, a_p.y)); }

		/// <summary>Exact equality.</summary>
		public static bool operator ==(Rect a_a, Rect a_b) { return a_a.Equals(a_b); }
		/// <summary>Not equal.</summary>
		public static bool operator !=(Rect a_a, Rect a_b) { return !a_a.Equals(a_b); }
		/// <summary>Exact equality.</summary>
		public bool Equals(Rect a_o) { return m_x.Equals(a_o.m_x) && m_y.Equals(a_o.m_y) && m_w.Equals(a_o.m_w) && m_h.Equals(a_o.m_h); }
		/// <summary>Exact equality.</summary>
		public override bool Equals(object a_o) { return a_o is Rect && Equals((Rect)a_o); }
		/// <summary>Hash of the values.</summary>
		public override int GetHashCode() { return m_x.GetHashCode() ^ (m_w.GetHashCode() << 2) ^ (m_y.GetHashCode() >> 2) ^ (m_h.GetHashCode() >> 1); }
		/// <summary>"(x:.., y:.., width:.., height:..)".</summary>
		public override string ToString()
		{
			CultureInfo l_c = CultureInfo.InvariantCulture;
			return "(x:" + m_x.ToString("F2", l_c) + ", y:" + m_y.ToString("F2", l_c) + ", width:" + m_w.ToString("F2", l_c) + ", height:" + m_h.ToString("F2", l_c) + ")";
		}
	}
}
