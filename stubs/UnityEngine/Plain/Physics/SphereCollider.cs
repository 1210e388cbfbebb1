// Stand-in for Unity's UnityEngine.SphereCollider (engine host): keeps its radius; bounds and casts use the sphere.
namespace UnityEngine
{
	/// <summary>A sphere-shaped collider.</summary>
	public class SphereCollider : Collider
	{
		/// <summary>Centre in local space.</summary>
		public Vector3 center { get; set; }
		/// <summary>Radius in local space.</summary>
		public float radius { get; set; } = 0.5f;

		/// <summary>The world radius: scaled by the largest scale axis.</summary>
		private float WorldRadius() { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }

		internal override Bounds WorldBounds() { return new Bounds(transform.TransformPoint(center), Vector3.one * 2f * WorldRadius()); }

		/// <summary>The world sphere: the centre placed by the Transform, the radius scaled by the largest scale axis.</summary>
		internal override int Cast(Vector3 a_Origin, Vector3 a_Dir, float a_Radius, out RaycastHit a_Hit)
		{
			a_Hit = default;
			Vector3 c = transform.TransformPoint(center);
			float r = WorldRadius(), R = r + a_Radius;
			Vector3 oc = a_Origin - c;
			float b = Vector3.Dot(oc, a_Dir), k = Vector3.Dot(oc, oc) - R * R, disc = b * b - k;
			if (k < 0f) return 2;
			if (b > 0f || disc < 0f) return 0;
			float t = -b - Mathf.Sqrt(disc);
			Vector3 n = (a_Origin + a_Dir * t - c) / R;
			a_Hit = new RaycastHit { distance = t, normal = n, point = c + n * r };
			return 1;
		}
	}
}
