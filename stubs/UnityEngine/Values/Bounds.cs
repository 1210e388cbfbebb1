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
		/// <summary>Grows to hold a box.</summary>
		public void Encapsulate(Bounds a_b) { Encapsulate(a_b.min); Encapsulate(a_b.max); }
		/// <summary>Grows by an amount on every side (half each way).</summary>
		public void Expand(float a_amount) { m_Extents += new Vector3(a_amount, a_amount, a_amount) * 0.5f; }
		/// <summary>Whether a point is inside (edges included).</summary>
		public bool Contains(Vector3 a_p)
		{
			Vector3 l_min = min, l_max = max;
			return a_p.x >= l_min.x && a_p.x <= l_max.x && a_p.y >= l_min.y && a_p.y <= l_max.y && a_p.z >= l_min.z && a_p.z <= l_max.z;
		}
		/// <summary>Whether two boxes overlap.</summary>
		public bool Intersects(Bounds a_b)
		{
			Vector3 l_min = min, l_max = max, l_omin = a_b.min, l_omax = a_b.max;
			return l_min.x <= l_omax.x && l_max.x >= l_omin.x && l_min.y <= l_omax.y && l_max.y >= l_omin.y && l_min.z <= l_omax.z && l_max.z >= l_omin.z;
		}
		/// <summary>Nearest point of the box.</summary>
		public Vector3 ClosestPoint(Vector3 a_p) { return Vector3.Max(min, Vector3.Min(max, a_p)); }
		/// <summary>Squared distance from a point to the box.</summary>
		public float SqrDistance(Vector3 a_p) { return (ClosestPoint(a_p) - a_p).sqrMagnitude; }
		/// <summary>Whether a ray hits the box.</summary>
		public bool IntersectRay(Ray a_ray) { float l_d; return IntersectRay(a_ray, out l_d); }
		/// <summary>Whether a ray hits the box, and the distance.</summary>
		public bool IntersectRay(Ray a_ray, out float a_distance)
		{
			float l_tmin = float.NegativeInfinity, l_tmax = float.PositiveInfinity;
			Vector3 l_min = min, l_max = max, o = a_ray.origin, d = a_ray.direction;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1E-12f)
				{
					if (o[i] < l_min[i] || o[i] > l_max[i]) { a_distance = 0f; return false; }
					continue;
				}
				float l_t1 = (l_min[i] - o[i]) / d[i], l_t2 = (l_max[i] - o[i]) / d[i];
				l_tmin = Math.Max(l_tmin, Math.Min(l_t1, l_t2));
				l_tmax = Math.Min(l_tmax, Math.Max(l_t1, l_t2));
			}
			a_distance = l_tmin < 0f ? 0f : l_tmin;
			return l_tmax >= Math.Max(l_tmin, 0f);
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
