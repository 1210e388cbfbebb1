// Stand-in for NGUI's UIScrollView: a scrollable area; nothing is dragged or drawn.
using UnityEngine;

/// <summary>A scrollable area of a clipped panel.</summary>
public class UIScrollView : MonoBehaviour
{
	/// <summary>Scrolls back to the start; with nothing drawn there is no content to move.</summary>
	public void ResetPosition()
	{
	}
}
