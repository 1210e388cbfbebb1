// Stand-in for Unity's UnityEngine.Bounds (engine host): real math.
using System;

namespace UnityEngine
{
	/// <summary>An axis-aligned box, as Unity's Bounds.</summary>
	[Serializable]
	public struct Bounds
	{
		Vector3 m_Center, m_Extents;

		/// <summary>Builds a box from centre and size.</summary>
		public Bounds(Vector3 a_center, Vector3 a_size) { m_Center = a_center; m_Extents = a_size * 0.5f; }

		/// <summary>Centre.</summary>
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		/// <summary>Full size.</summary>
		public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
		/// <summary>Half size.</summary>
		public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
		/// <summary>Min corner.</summary>
		public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax(value, max); } }
		/// <summary>Max corner.</summary>
		public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax(min, value); } }

		/// <summary>Sets the corners.</summary>
		public void SetMinMax(Vector3 a_min, Vector3 a_max) { m_Extents = (a_max - a_min) * 0.5f; m_Center = a_min + m_Extents; }
		/// <summary>Grows to hold a point.</summary>
		public void Encapsulate(Vector3 a_p) { SetMinMax(Vector3.Min(min, a_p), Vector3.Max(max, a_p)); }
		/// <summary>Whether a point is inside (edges included).</summary>
		public bool Contains(Vector3 a_p)
		{
			Vector3 l_min = min, l_max = max;
			return a_p.x >= l_min.x && a_p.x <= l_max.x && a_p.y >= l_min.y && a_p.y <= l_max.y && a_p.z >= l_min.z && a_p.z <= l_max.z;
		}

		/// <summary>Same box.</summary>
		public static bool operator ==(Bounds a_a, Bounds a_b) { return a_a.m_Center == a_b.m_Center && a_a.m_Extents == a_b.m_Extents; }
		/// <summary>Different box.</summary>
		public static bool operator !=(Bounds a_a, Bounds a_b) { return !(a_a == a_b); }
		/// <summary>Same box.</summary>
		public override bool Equals(object a_o) { return a_o is Bounds && this == (Bounds)a_o; }
		/// <summary>Hash of the values.</summary>
		public override int GetHashCode() { return m_Center.GetHashCode() ^ (m_Extents.GetHashCode() << 2); }
		/// <summary>"Center: .., Extents: ..".</summary>
		public override string ToString() { return "Center: " + m_Center + ", Extents: " + m_Extents; }
	}
}
