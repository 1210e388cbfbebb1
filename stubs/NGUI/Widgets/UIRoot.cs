// Stand-in for NGUI's UIRoot: the UI's virtual height from the screen height, as a flexible root (NGUI's default) scales.
using UnityEngine;

/// <summary>The top of an NGUI hierarchy; decides the UI's virtual pixel height.</summary>
public class UIRoot : MonoBehaviour
{
	/// <summary>
	/// The UI's height in virtual pixels: the screen height held between a flexible root's default minimum (320) and
	/// maximum (1536).
	/// </summary>
	public int activeHeight
	{
		get { return Mathf.Clamp(Screen.height, 320, 1536); }
	}
}
