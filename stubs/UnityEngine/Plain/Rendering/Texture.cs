// Stand-in for Unity's UnityEngine.Texture (engine host): a size and sampling settings, kept only.
namespace UnityEngine
{
	/// <summary>Base of the textures.</summary>
	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		/// <summary>Width in pixels.</summary>
		public int width { get { return m_Width; } }
		/// <summary>Height in pixels.</summary>
		public int height { get { return m_Height; } }
		/// <summary>Sampling filter (kept only).</summary>
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		/// <summary>Wrap mode (kept only).</summary>
		public TextureWrapMode wrapMode { get; set; }
	}
}
