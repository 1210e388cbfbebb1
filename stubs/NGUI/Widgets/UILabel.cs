// Stand-in for NGUI's UILabel: keeps text, font size and line limit; nothing is drawn.
using UnityEngine;

/// <summary>A widget showing text.</summary>
public class UILabel : UIWidget
{
	[SerializeField] string m_Text = "";
	[SerializeField] int m_FontSize = 16;
	[SerializeField] int m_MaxLineCount = 0;

	/// <summary>The text (null is stored as empty).</summary>
	public string text
	{
		get { return m_Text; }
		set { m_Text = value ?? ""; }
	}

	/// <summary>Font size in pixels.</summary>
	public int fontSize
	{
		get { return m_FontSize; }
		set { m_FontSize = value; }
	}

	/// <summary>Most lines shown (0 = no limit).</summary>
	public int maxLineCount
	{
		get { return m_MaxLineCount; }
		set { m_MaxLineCount = value; }
	}
}
