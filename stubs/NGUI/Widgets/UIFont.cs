// Stand-in for NGUI's UIFont: a font asset that can be redirected to a replacement font.
using UnityEngine;

/// <summary>An NGUI font; labels using it draw with its replacement when one is set.</summary>
public class UIFont : MonoBehaviour
{
	/// <summary>The font used instead of this one (null = this one).</summary>
	public UIFont replacement;
}
