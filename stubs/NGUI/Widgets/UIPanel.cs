// Stand-in for NGUI's UIPanel: keeps alpha, depth and clipping; nothing is drawn.
using UnityEngine;

/// <summary>A group of widgets drawn together.</summary>
public class UIPanel : UIRect
{
	/// <summary>How the panel clips its widgets.</summary>
	public enum Clipping
	{
		None,
		TextureMask,
		SoftClip,
		ConstrainButDontClip,
	}

	/// <summary>How the panel clips its widgets.</summary>
	public Clipping clipping = Clipping.None;

	/// <summary>The clip area: centre x, y, width, height.</summary>
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);

	[SerializeField] float m_Alpha = 1f;
	[SerializeField] int m_Depth = 0;

	/// <summary>Transparency of the whole panel, 0..1.</summary>
	public override float alpha
	{
		get { return m_Alpha; }
		set { m_Alpha = Mathf.Clamp01(value); }
	}

	/// <summary>Draw order among panels.</summary>
	public int depth
	{
		get { return m_Depth; }
		set { m_Depth = value; }
	}

	/// <summary>The visible size: the clip area when clipping, else the screen.</summary>
	public Vector2 GetViewSize()
	{
		if (clipping != Clipping.None)
		{
			return new Vector2(baseClipRegion.z, baseClipRegion.w);
		}
		return new Vector2(Screen.width, Screen.height);
	}

	/// <summary>
	/// This game's NGUI addition: the share of the screen that the console's display-area setting
	/// leaves visible (0.9 to 1). A desktop player shows the whole screen, so this is 1.
	/// </summary>
	public static float GetDisplayAreaRatio()
	{
		return 1f;
	}
}
