// Stand-in for Unity's UnityEngine.LineRenderer (engine host): keeps its points; draws nothing.
namespace UnityEngine
{
	/// <summary>Draws a line through points.</summary>
	public class LineRenderer : Renderer
	{
		private Vector3[] m_Positions = new Vector3[2];

		/// <summary>Points are in world space.</summary>
		public bool useWorldSpace { get; set; } = true;

		/// <summary>Sets the number of points (old API).</summary>
		public void SetVertexCount(int a_Count) { System.Array.Resize(ref m_Positions, Mathf.Max(0, a_Count)); }
		/// <summary>Sets one point.</summary>
		public void SetPosition(int a_Index, Vector3 a_Position) { m_Positions[a_Index] = a_Position; }
		/// <summary>Sets the first points from an array.</summary>
		public void SetPositions(Vector3[] a_Positions) { System.Array.Copy(a_Positions, m_Positions, Mathf.Min(a_Positions.Length, m_Positions.Length)); }
	}
}
