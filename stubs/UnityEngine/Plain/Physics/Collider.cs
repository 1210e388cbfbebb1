// Stand-in for Unity's UnityEngine.Collider (engine host): keeps its settings; bounds and ray and sphere casts follow its shape, nothing collides.
namespace UnityEngine
{
	/// <summary>Base of the physics shapes.</summary>
	public class Collider : Component
	{
		/// <summary>Whether the collider takes part.</summary>
		public bool enabled { get; set; } = true;
		/// <summary>The world box around the shape (a plain Collider: an empty box at the Transform's position).</summary>
		public Bounds bounds { get { return WorldBounds(); } }

		/// <summary>The world box around the local box of the shape's corners (by default an empty one at the origin).</summary>
		internal virtual Bounds WorldBounds() { return Around(new Bounds(Vector3.zero, Vector3.zero)); }

		/// <summary>The world box around a local box placed by the Transform.</summary>
		internal Bounds Around(Bounds a_Local)
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			Bounds b = new Bounds(m.MultiplyPoint3x4(a_Local.center), Vector3.zero);
			for (int i = 0; i < 8; i++) b.Encapsulate(m.MultiplyPoint3x4(a_Local.center + Vector3.Scale(a_Local.extents, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))));
			return b;
		}

		/// <summary>Casts a ray against this collider alone (an enabled one on an active object); a ray starting inside does not hit.</summary>
		public bool Raycast(Ray a_Ray, out RaycastHit a_Hit, float a_MaxDistance)
		{
			if (enabled && gameObject.activeInHierarchy && Sweep(a_Ray, 0f, out a_Hit) == 1 && a_Hit.distance <= a_MaxDistance) return true;
			a_Hit = default;
			return false;
		}

		/// <summary>Sweeps a sphere (radius 0: a ray) along the ray: 0 misses, 1 hits, 2 overlaps at the start (distance 0, point zero).</summary>
		internal int Sweep(Ray a_Ray, float a_Radius, out RaycastHit a_Hit)
		{
			int r = Cast(a_Ray.origin, a_Ray.direction, a_Radius, out a_Hit);
			if (r == 2) a_Hit = new RaycastHit { normal = -a_Ray.direction };
			a_Hit.collider = this;
			return r;
		}

		/// <summary>The shape's test in world space along a unit direction (as Sweep answers); a plain Collider has no shape.</summary>
		internal virtual int Cast(Vector3 a_Origin, Vector3 a_Dir, float a_Radius, out RaycastHit a_Hit) { a_Hit = default; return 0; }
	}
}
