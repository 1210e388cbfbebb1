// Stand-in for Unity's UnityEngine.MeshCollider (engine host): bounds and casts use the shared mesh's triangles in world space.
namespace UnityEngine
{
	/// <summary>A collider shaped by a mesh.</summary>
	public class MeshCollider : Collider
	{
		/// <summary>The mesh tested (none: nothing is hit).</summary>
		public Mesh sharedMesh { get; set; }

		internal override Bounds WorldBounds() { return Around(sharedMesh != null ? sharedMesh.bounds : new Bounds()); }

		/// <summary>
		/// The nearest front face (clockwise winding, as Unity) that the ray crosses, with the texture coordinate taken
		/// from the mesh uv when it has one per vertex. A sphere cast tests its centre line only.
		/// </summary>
		internal override int Cast(Vector3 a_Origin, Vector3 a_Dir, float a_Radius, out RaycastHit a_Hit)
		{
			a_Hit = default;
			if (sharedMesh == null) return 0;
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3[] v = sharedMesh.vertices;
			Vector2[] uv = sharedMesh.uv;
			int[] tri = sharedMesh.triangles;
			int found = 0;
			for (int i = 0; i + 2 < tri.Length; i += 3)
			{
				Vector3 a = m.MultiplyPoint3x4(v[tri[i]]), e1 = m.MultiplyPoint3x4(v[tri[i + 1]]) - a, e2 = m.MultiplyPoint3x4(v[tri[i + 2]]) - a;
				Vector3 n = Vector3.Cross(e1, e2), p = Vector3.Cross(a_Dir, e2), q;
				float det = Vector3.Dot(e1, p);
				if (Vector3.Dot(a_Dir, n) >= 0f || det == 0f) continue;
				Vector3 ao = a_Origin - a;
				float bu = Vector3.Dot(ao, p) / det;
				q = Vector3.Cross(ao, e1);
				float bv = Vector3.Dot(a_Dir, q) / det, t = Vector3.Dot(e2, q) / det;
				if (bu < 0f || bv < 0f || bu + bv > 1f || t < 0f || (found == 1 && t >= a_Hit.distance)) continue;
				found = 1;
				a_Hit = new RaycastHit { distance = t, normal = n.normalized, point = a_Origin + a_Dir * t };
				if (uv.Length == v.Length) a_Hit.textureCoord = uv[tri[i]] * (1f - bu - bv) + uv[tri[i + 1]] * bu + uv[tri[i + 2]] * bv;
			}
			return found;
		}
	}
}
