// Stand-in for Unity's UnityEngine.GeometryUtility (engine host): frustum planes and box tests with the real math.
namespace UnityEngine
{
	/// <summary>Frustum helpers.</summary>
	public static class GeometryUtility
	{
		/// <summary>The six planes of a camera's view (left, right, bottom, top, near, far), normals pointing inside.</summary>
		public static Plane[] CalculateFrustumPlanes(Camera a_Camera)
		{
			Matrix4x4 m = a_Camera.projectionMatrix * a_Camera.worldToCameraMatrix;
			Vector4 r0 = m.GetRow(0), r1 = m.GetRow(1), r2 = m.GetRow(2), r3 = m.GetRow(3);
			Vector4[] rows = { r3 + r0, r3 - r0, r3 + r1, r3 - r1, r3 + r2, r3 - r2 };
			Plane[] planes = new Plane[6];
			for (int i = 0; i < 6; i++)
			{
				Vector3 n = new Vector3(rows[i].x, rows[i].y, rows[i].z);
				float len = n.magnitude;
				planes[i] = len > 0f ? new Plane(n / len, rows[i].w / len) : new Plane(Vector3.up, 0f);
			}
			return planes;
		}

		/// <summary>True unless the box lies wholly outside one of the planes.</summary>
		public static bool TestPlanesAABB(Plane[] a_Planes, Bounds a_Bounds)
		{
			Vector3 e = a_Bounds.extents;
			foreach (Plane p in a_Planes)
			{
				Vector3 n = p.normal;
				float r = e.x * Mathf.Abs(n.x) + e.y * Mathf.Abs(n.y) + e.z * Mathf.Abs(n.z);
				if (p.GetDistanceToPoint(a_Bounds.center) + r < 0f)
					return false;
			}
			return true;
		}
	}
}
