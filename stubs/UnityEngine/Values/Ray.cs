// Stand-in for Unity's UnityEngine.Ray (engine host): real math.
namespace UnityEngine
{
	/// <summary>A half-line with a unit direction, as Unity's Ray.</summary>
	public struct Ray
	{
		Vector3 m_Origin, m_Direction;

		/// <summary>Builds a ray (the direction is normalised).</summary>
		public Ray(Vector3 a_origin, Vector3 a_direction) { m_Origin = a_origin; m_Direction = a_direction.normalized; }

		/// <summary>Start point.</summary>
		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		/// <summary>Unit direction.</summary>
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
		/// <summary>"Origin: .., Dir: ..".</summary>
		public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
	}
}
