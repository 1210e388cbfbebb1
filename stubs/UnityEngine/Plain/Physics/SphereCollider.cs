// Stand-in for Unity's UnityEngine.SphereCollider (engine host): keeps its radius.
namespace UnityEngine
{
	/// <summary>A sphere-shaped collider.</summary>
	public class SphereCollider : Collider
	{
		/// <summary>Centre in local space.</summary>
		public Vector3 center { get; set; }
		/// <summary>Radius in local space.</summary>
		public float radius { get; set; } = 0.5f;
	}
}
