// Stand-in for Unity's UnityEngine.RaycastHit (engine host): what a physics query hit.
namespace UnityEngine
{
	/// <summary>The result of a ray or sphere cast.</summary>
	public struct RaycastHit
	{
		/// <summary>Where the hit is.</summary>
		public Vector3 point { get; set; }
		/// <summary>The surface normal at the hit.</summary>
		public Vector3 normal { get; set; }
		/// <summary>Distance from the ray's origin.</summary>
		public float distance { get; set; }
		/// <summary>The texture coordinate at the hit.</summary>
		public Vector2 textureCoord { get; set; }
		/// <summary>The collider hit.</summary>
		public Collider collider { get; set; }
		/// <summary>The Transform of the collider hit.</summary>
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}
}
