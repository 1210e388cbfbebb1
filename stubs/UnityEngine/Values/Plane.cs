// Stand-in for Unity's UnityEngine.Plane (engine host): real math.
using System;

namespace UnityEngine
{
	/// <summary>A plane (normal, distance), as Unity's Plane.</summary>
	public struct Plane
	{
		Vector3 m_Normal;
		float m_Distance;

		/// <summary>Plane through a point with a normal.</summary>
		public Plane(Vector3 a_normal, Vector3 a_point) { m_Normal = a_normal.normalized; m_Distance = -Vector3.Dot(m_Normal, a_point); }
		/// <summary>Plane from a normal and a distance.</summary>
		public Plane(Vector3 a_normal, float a_d) { m_Normal = a_normal.normalized; m_Distance = a_d; }
		/// <summary>Plane through three points (clockwise seen from the front).</summary>
		public Plane(Vector3 a_a, Vector3 a_b, Vector3 a_c) : this(Vector3.Cross(a_b - a_a, a_c - a_a), a_a) { }

		/// <summary>Unit normal.</summary>
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		/// <summary>Distance from the origin along the normal (signed, Unity's sign).</summary>
		public float distance { get { return m_Distance; } set { m_Distance = value; } }

		/// <summary>Signed distance of a point.</summary>
		public float GetDistanceToPoint(Vector3 a_p) { return Vector3.Dot(m_Normal, a_p) + m_Distance; }
		/// <summary>Ray intersection: true when hit in front; distance along the ray (negative when behind, 0 when parallel).</summary>
		public bool Raycast(Ray a_ray, out float a_enter)
		{
			float l_vdot = Vector3.Dot(a_ray.direction, m_Normal);
			float l_ndot = -Vector3.Dot(a_ray.origin, m_Normal) - m_Distance;
			if (Math.Abs(l_vdot) < 1E-06f) { a_enter = 0f; return false; }
			a_enter = l_ndot / l_vdot;
			return a_enter > 0f;
		}
	}
}
