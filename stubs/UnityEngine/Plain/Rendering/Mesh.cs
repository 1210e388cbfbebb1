// Stand-in for Unity's UnityEngine.Mesh (engine host): keeps its arrays; bounds and combining use the real math.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Mesh data: kept, never drawn.</summary>
	public sealed class Mesh : Object
	{
		/// <summary>Vertex positions.</summary>
		public Vector3[] vertices { get; set; } = new Vector3[0];
		/// <summary>Texture coordinates.</summary>
		public Vector2[] uv { get; set; } = new Vector2[0];
		/// <summary>Triangle indices.</summary>
		public int[] triangles { get; set; } = new int[0];
		/// <summary>Bounds of the vertices.</summary>
		public Bounds bounds { get; set; }
		/// <summary>Number of vertices.</summary>
		public int vertexCount { get { return vertices.Length; } }

		/// <summary>Sets bounds around the vertices.</summary>
		public void RecalculateBounds()
		{
			Vector3[] v = vertices;
			Bounds b = new Bounds(v.Length > 0 ? v[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 p in v)
				b.Encapsulate(p);
			bounds = b;
		}

		/// <summary>Would rebuild the normals: the stand-in keeps none.</summary>
		public void RecalculateNormals() { }

		/// <summary>Replaces this mesh with the given meshes placed by their matrices, merged into one.</summary>
		public void CombineMeshes(CombineInstance[] a_Combine)
		{
			List<Vector3> verts = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();
			List<int> tris = new List<int>();
			foreach (CombineInstance c in a_Combine)
			{
				if (c.mesh == null)
					continue;
				int start = verts.Count;
				foreach (Vector3 p in c.mesh.vertices)
					verts.Add(c.transform.MultiplyPoint3x4(p));
				Vector2[] u = c.mesh.uv;
				for (int i = 0; i < c.mesh.vertexCount; i++)
					uvs.Add(i < u.Length ? u[i] : Vector2.zero);
				foreach (int t in c.mesh.triangles)
					tris.Add(start + t);
			}
			vertices = verts.ToArray();
			uv = uvs.ToArray();
			triangles = tris.ToArray();
			RecalculateBounds();
		}
	}
}
