// Stand-in for Unity's UnityEngine.Collider (engine host): keeps its settings; nothing collides.
namespace UnityEngine
{
	/// <summary>Base of the physics shapes.</summary>
	public class Collider : Component
	{
		/// <summary>Whether the collider takes part.</summary>
		public bool enabled { get; set; } = true;
		/// <summary>The world bounds: an empty box at the Transform's position.</summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>Casts a ray against this collider alone: no hit, as shapes are not tested here.</summary>
		public bool Raycast(Ray a_Ray, out RaycastHit a_Hit, float a_MaxDistance) { a_Hit = default; return false; }
	}
}
