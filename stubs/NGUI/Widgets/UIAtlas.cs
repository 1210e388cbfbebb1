// Stand-in for NGUI's UIAtlas: a sprite sheet asset referenced by sprites (no art: it has no texture).
using UnityEngine;

/// <summary>A sprite sheet that UISprites draw from.</summary>
public class UIAtlas : MonoBehaviour
{
	/// <summary>The sheet's texture (none: art is not part of this build).</summary>
	public Texture texture { get; }
}
