// Stand-in for Unity's UnityEngine.Physics (engine host): nothing is simulated; casts answer "no hit", OverlapSphere tests live colliders.
namespace UnityEngine
{
	/// <summary>Physics queries; the stand-in has no physics world: casts never hit, overlaps test collider positions.</summary>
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

		/// <summary>
		/// The enabled colliders on live objects of the masked layers that reach into the sphere: a SphereCollider by its
		/// scaled radius, a BoxCollider by half its scaled size, any other by its position alone.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 a_Position, float a_Radius, int a_LayerMask = DefaultRaycastLayers)
		{
			System.Collections.Generic.List<Collider> l = new System.Collections.Generic.List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || (a_LayerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 s = c.transform.lossyScale;
				float reach = c is SphereCollider sc ? sc.radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z))
					: c is BoxCollider bc ? Vector3.Scale(bc.size, s).magnitude / 2f : 0f;
				if (Vector3.Distance(c.transform.position, a_Position) <= a_Radius + reach) l.Add(c);
			}
			return l.ToArray();
		}

		/// <summary>Stops two colliders meeting (nothing meets here anyway).</summary>
		public static void IgnoreCollision(Collider a_A, Collider a_B, bool a_Ignore = true) { }
	}
}
