// Stand-in for Unity's UnityEngine.Collision (engine host): the data of a collision message (never sent here).
namespace UnityEngine
{
	/// <summary>What an OnCollision message carries.</summary>
	public class Collision
	{
		/// <summary>The other collider.</summary>
		public Collider collider { get; set; }
		/// <summary>The other GameObject.</summary>
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		/// <summary>The other Transform.</summary>
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		/// <summary>The relative velocity.</summary>
		public Vector3 relativeVelocity { get; set; }
	}
}
