// Stand-in for NGUI's UIAtlas: a sprite sheet asset referenced by sprites (material and texture kept).
using UnityEngine;

/// <summary>A sprite sheet that UISprites draw from.</summary>
public class UIAtlas : MonoBehaviour
{
	/// <summary>The material holding the sheet.</summary>
	public Material spriteMaterial;

	/// <summary>The sheet's texture (the material's main texture).</summary>
	public Texture texture { get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; } }
}
