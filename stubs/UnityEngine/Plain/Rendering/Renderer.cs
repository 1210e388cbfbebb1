// Stand-in for Unity's UnityEngine.Renderer (engine host): keeps its materials and settings; draws nothing.
namespace UnityEngine
{
	/// <summary>Base of the components that would draw something.</summary>
	public class Renderer : Component
	{
		// Arrays are replaced, never changed in place, as Instantiate may share them between copies.
		private Material[] m_Materials = new Material[0];
		private bool m_OwnsMaterials;
		private MaterialPropertyBlock m_PropertyBlock;

		/// <summary>Whether it would draw.</summary>
		public bool enabled { get; set; } = true;
		/// <summary>The world bounds: an empty box at the Transform's position.</summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>The first material, shared with whatever else uses it.</summary>
		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				Material[] m = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
				m[0] = value;
				m_Materials = m;
				m_OwnsMaterials = false;
			}
		}

		/// <summary>This renderer's own copies of the materials (copied from the shared ones on first use).</summary>
		public Material[] materials
		{
			get
			{
				if (!m_OwnsMaterials)
				{
					Material[] m = new Material[m_Materials.Length];
					for (int i = 0; i < m.Length; i++)
						m[i] = m_Materials[i] != null ? new Material(m_Materials[i]) : null;
					m_Materials = m;
					m_OwnsMaterials = true;
				}
				return (Material[])m_Materials.Clone();
			}
			set
			{
				m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
				m_OwnsMaterials = true;
			}
		}

		/// <summary>This renderer's own copy of the first material.</summary>
		public Material material
		{
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set { sharedMaterial = value; }
		}

		/// <summary>Keeps the per-renderer property overrides.</summary>
		public void SetPropertyBlock(MaterialPropertyBlock a_Block) { m_PropertyBlock = a_Block; }
	}
}
