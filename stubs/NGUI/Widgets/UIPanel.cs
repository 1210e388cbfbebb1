// Stand-in for NGUI's UIPanel: keeps alpha and depth; nothing is drawn or clipped.
using UnityEngine;

/// <summary>A group of widgets drawn together.</summary>
public class UIPanel : UIRect
{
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

	/// <summary>The visible size: the screen (the panel clips nothing).</summary>
	public Vector2 GetViewSize()
	{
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
