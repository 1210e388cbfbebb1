// Stand-in for Unity's UnityEngine.Physics (engine host): nothing is simulated, so every query answers "no hit".
namespace UnityEngine
{
	/// <summary>Physics queries; the stand-in has no physics world, so nothing is ever hit.</summary>
	public static class Physics
	{
		/// <summary>The layer mask that hits every default layer.</summary>
		public const int DefaultRaycastLayers = -5;


		/// <summary>Casts a ray; no hit.</summary>
		public static bool Raycast(Vector3 a_Origin, Vector3 a_Direction, float a_MaxDistance = Mathf.Infinity, int a_LayerMask = DefaultRaycastLayers) { return false; }
		/// <summary>Casts a ray; no hit.</summary>
		public static bool Raycast(Vector3 a_Origin, Vector3 a_Direction, out RaycastHit a_Hit, float a_MaxDistance = Mathf.Infinity, int a_LayerMask = DefaultRaycastLayers) { a_Hit = default; return false; }
		/// <summary>Casts a ray; no hit.</summary>
		public static bool Raycast(Ray a_Ray, float a_MaxDistance = Mathf.Infinity, int a_LayerMask = DefaultRaycastLayers) { return false; }
		/// <summary>Casts a ray; no hit.</summary>
		public static bool Raycast(Ray a_Ray, out RaycastHit a_Hit, float a_MaxDistance = Mathf.Infinity, int a_LayerMask = DefaultRaycastLayers) { a_Hit = default; return false; }

		/// <summary>Casts a sphere; no hit.</summary>
		public static bool SphereCast(Vector3 a_Origin, float a_Radius, Vector3 a_Direction, out RaycastHit a_Hit, float a_MaxDistance = Mathf.Infinity, int a_LayerMask = DefaultRaycastLayers) { a_Hit = default; return false; }
		/// <summary>Casts a sphere; no hit.</summary>
		public static bool SphereCast(Ray a_Ray, float a_Radius, float a_MaxDistance = Mathf.Infinity, int a_LayerMask = DefaultRaycastLayers) { return false; }
		/// <summary>Casts a sphere; no hit.</summary>
		public static bool SphereCast(Ray a_Ray, float a_Radius, out RaycastHit a_Hit, float a_MaxDistance = Mathf.Infinity, int a_LayerMask = DefaultRaycastLayers) { a_Hit = default; return false; }
		/// <summary>Casts a sphere; no hits.</summary>
		public static RaycastHit[] SphereCastAll(Ray a_Ray, float a_Radius, float a_MaxDistance = Mathf.Infinity, int a_LayerMask = DefaultRaycastLayers) { return new RaycastHit[0]; }

		/// <summary>Colliders inside a sphere; none.</summary>
		public static Collider[] OverlapSphere(Vector3 a_Position, float a_Radius, int a_LayerMask = DefaultRaycastLayers) { return new Collider[0]; }

		/// <summary>Stops two colliders meeting (nothing meets here anyway).</summary>
		public static void IgnoreCollision(Collider a_A, Collider a_B, bool a_Ignore = true) { }
	}
}
