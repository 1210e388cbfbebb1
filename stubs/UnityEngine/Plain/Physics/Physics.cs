// Stand-in for Unity's UnityEngine.Physics (engine host): nothing is simulated; casts and OverlapSphere test the live colliders.
namespace UnityEngine
{
	/// <summary>Physics queries; no physics world: ray and sphere casts test Box, Sphere and Mesh colliders' shapes, overlaps test collider positions.</summary>
	public static class Physics
	{
		/// <summary>The layer mask that hits every default layer.</summary>
		public const int DefaultRaycastLayers = -5;

		/// <summary>Casts a ray; the nearest hit.</summary>
		public static bool Raycast(Vector3 a_Origin, Vector3 a_Direction, out RaycastHit a_Hit, float a_MaxDistance = Mathf.Infinity, int a_LayerMask = DefaultRaycastLayers) { return Cast(new Ray(a_Origin, a_Direction), 0f, out a_Hit, a_MaxDistance, a_LayerMask); }
		/// <summary>Casts a ray; the nearest hit.</summary>
		public static bool Raycast(Ray a_Ray, out RaycastHit a_Hit, float a_MaxDistance = Mathf.Infinity, int a_LayerMask = DefaultRaycastLayers) { return Cast(a_Ray, 0f, out a_Hit, a_MaxDistance, a_LayerMask); }

		/// <summary>Sweeps a sphere; the nearest hit (colliders the sphere overlaps at the start are not hit).</summary>
		public static bool SphereCast(Vector3 a_Origin, float a_Radius, Vector3 a_Direction, out RaycastHit a_Hit, float a_MaxDistance = Mathf.Infinity, int a_LayerMask = DefaultRaycastLayers) { return Cast(new Ray(a_Origin, a_Direction), a_Radius, out a_Hit, a_MaxDistance, a_LayerMask); }
		/// <summary>Sweeps a sphere; true when it hits a collider.</summary>
		public static bool SphereCast(Ray a_Ray, float a_Radius, float a_MaxDistance = Mathf.Infinity, int a_LayerMask = DefaultRaycastLayers) { return Cast(a_Ray, a_Radius, out _, a_MaxDistance, a_LayerMask); }
		/// <summary>Sweeps a sphere; the nearest hit.</summary>
		public static bool SphereCast(Ray a_Ray, float a_Radius, out RaycastHit a_Hit, float a_MaxDistance = Mathf.Infinity, int a_LayerMask = DefaultRaycastLayers) { return Cast(a_Ray, a_Radius, out a_Hit, a_MaxDistance, a_LayerMask); }
		/// <summary>Sweeps a sphere; every collider hit, unsorted; those it overlaps at the start come with distance 0 and point zero.</summary>
		public static RaycastHit[] SphereCastAll(Ray a_Ray, float a_Radius, float a_MaxDistance = Mathf.Infinity, int a_LayerMask = DefaultRaycastLayers) { return Sweep(a_Ray, a_Radius, a_MaxDistance, a_LayerMask, true).ToArray(); }

		/// <summary>The hits of a sweep against the enabled colliders on active objects of the masked layers (triggers too, as Unity's default).</summary>
		private static System.Collections.Generic.List<RaycastHit> Sweep(Ray a_Ray, float a_Radius, float a_MaxDistance, int a_LayerMask, bool a_Overlaps)
		{
			System.Collections.Generic.List<RaycastHit> l = new System.Collections.Generic.List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || (a_LayerMask & (1 << c.gameObject.layer)) == 0) continue;
				int r = c.Sweep(a_Ray, a_Radius, out RaycastHit h);
				if ((r == 1 && h.distance <= a_MaxDistance) || (r == 2 && a_Overlaps)) l.Add(h);
			}
			return l;
		}

		/// <summary>The nearest hit of a sweep.</summary>
		private static bool Cast(Ray a_Ray, float a_Radius, out RaycastHit a_Hit, float a_MaxDistance, int a_LayerMask)
		{
			a_Hit = default;
			bool any = false;
			foreach (RaycastHit h in Sweep(a_Ray, a_Radius, a_MaxDistance, a_LayerMask, false))
			{
				if (!any || h.distance < a_Hit.distance) a_Hit = h;
				any = true;
			}
			return any;
		}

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
