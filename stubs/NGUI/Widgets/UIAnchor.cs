// Stand-in for NGUI's legacy UIAnchor: keeps the relative offset; nothing is laid out.
using UnityEngine;

/// <summary>Legacy anchor that pins an object to a side of the screen.</summary>
public class UIAnchor : MonoBehaviour
{
	/// <summary>Offset as a fraction of the screen size.</summary>
	public Vector2 relativeOffset = Vector2.zero;
}
