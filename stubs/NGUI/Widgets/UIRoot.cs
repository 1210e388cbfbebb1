// Stand-in for NGUI's UIRoot: the UI's virtual height from its scaling style and the screen height.
using UnityEngine;

/// <summary>The top of an NGUI hierarchy; decides the UI's virtual pixel height.</summary>
public class UIRoot : MonoBehaviour
{
	/// <summary>How the UI scales with the screen.</summary>
	public enum Scaling
	{
		Flexible,
		Constrained,
		ConstrainedOnMobiles,
	}

	/// <summary>How the UI scales with the screen.</summary>
	public Scaling scalingStyle = Scaling.Flexible;
	/// <summary>The fixed height of a constrained UI.</summary>
	public int manualHeight = 720;
	/// <summary>Smallest height of a flexible UI.</summary>
	public int minimumHeight = 320;
	/// <summary>Largest height of a flexible UI.</summary>
	public int maximumHeight = 1536;

	/// <summary>
	/// The UI's height in virtual pixels: the fixed height when constrained, else the screen height
	/// held between the minimum and maximum (a desktop player counts as not mobile).
	/// </summary>
	public int activeHeight
	{
		get
		{
			if (scalingStyle == Scaling.Constrained)
			{
				return manualHeight;
			}
			return Mathf.Clamp(Screen.height, minimumHeight, Mathf.Max(minimumHeight, maximumHeight));
		}
	}
}
