// Stand-in for Unity's UnityEngine.RenderTexture (engine host): a size, kept only; nothing is drawn into it.
namespace UnityEngine
{
	/// <summary>A texture a camera could draw into.</summary>
	public class RenderTexture : Texture
	{
		/// <summary>A render texture of a size.</summary>
		public RenderTexture(int a_Width, int a_Height, int a_Depth)
		{
			m_Width = a_Width;
			m_Height = a_Height;
		}

		/// <summary>Would free the texture: nothing to do.</summary>
		public void Release() { }
	}
}
