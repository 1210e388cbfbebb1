// Stand-in for Unity's UnityEngine.BoxCollider (engine host): keeps its size.
namespace UnityEngine
{
	/// <summary>A box-shaped collider.</summary>
	public class BoxCollider : Collider
	{
		/// <summary>Centre in local space.</summary>
		public Vector3 center { get; set; }
		/// <summary>Size in local space.</summary>
		public Vector3 size { get; set; } = Vector3.one;
	}
}
