// Stand-in for Unity's UnityEngine.Sprite (engine host): a texture and a rectangle, kept only.
namespace UnityEngine
{
	/// <summary>A part of a texture used as a 2D image.</summary>
	public sealed class Sprite : Object
	{
		/// <summary>The texture.</summary>
		public Texture2D texture { get; private set; }
		/// <summary>The part of the texture in pixels.</summary>
		public Rect rect { get; private set; }

		/// <summary>Makes a sprite from part of a texture.</summary>
		public static Sprite Create(Texture2D a_Texture, Rect a_Rect, Vector2 a_Pivot)
		{
			return new Sprite { texture = a_Texture, rect = a_Rect };
		}
	}
}
