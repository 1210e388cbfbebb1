// Stand-in for Unity's UnityEngine.BoxCollider (engine host): keeps its size; bounds and casts use the box in the Transform's space.
namespace UnityEngine
{
	/// <summary>A box-shaped collider.</summary>
	public class BoxCollider : Collider
	{
		/// <summary>Centre in local space.</summary>
		public Vector3 center { get; set; }
		/// <summary>Size in local space.</summary>
		public Vector3 size { get; set; } = Vector3.one;

		internal override Bounds WorldBounds() { return Around(new Bounds(center, size)); }

		/// <summary>Slab test in local space (position, rotation, scale); a sphere cast widens each side by its radius.</summary>
		internal override int Cast(Vector3 a_Origin, Vector3 a_Dir, float a_Radius, out RaycastHit a_Hit)
		{
			a_Hit = default;
			Matrix4x4 w = transform.worldToLocalMatrix;
			Vector3 o = w.MultiplyPoint3x4(a_Origin), d = w.MultiplyVector(a_Dir), s = transform.lossyScale;
			float near = float.NegativeInfinity, far = float.PositiveInfinity, sign = 0f;
			int axis = 0;
			for (int i = 0; i < 3; i++)
			{
				float h = Mathf.Abs(size[i]) / 2f + a_Radius / Mathf.Max(Mathf.Abs(s[i]), 1e-6f), lo = center[i] - h, hi = center[i] + h;
				if (Mathf.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < lo || o[i] > hi) return 0;
					continue;
				}
				float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				if (t1 > near) { near = t1; axis = i; sign = d[i] > 0f ? -1f : 1f; }
				far = Mathf.Min(far, t2);
			}
			if (far < near || far < 0f) return 0;
			if (near < 0f) return 2;
			Vector4 row = w.GetRow(axis);
			Vector3 n = new Vector3(row.x, row.y, row.z).normalized * sign;
			a_Hit = new RaycastHit { distance = near, normal = n, point = a_Origin + a_Dir * near - n * a_Radius };
			return 1;
		}
	}
}
