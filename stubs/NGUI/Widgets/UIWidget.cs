// Stand-in for NGUI's UIWidget: a drawable rectangle keeping colour, alpha, size and depth; nothing is drawn.
using UnityEngine;

/// <summary>Base of NGUI's drawn elements (sprites, labels, textures).</summary>
public class UIWidget : UIRect
{
	[SerializeField] protected Color m_Color = Color.white;
	[SerializeField] protected int m_Width = 100;
	[SerializeField] protected int m_Height = 100;
	[SerializeField] protected int m_Depth = 0;

	/// <summary>Tint; its alpha is the widget's alpha.</summary>
	public Color color
	{
		get { return m_Color; }
		set { m_Color = value; }
	}

	/// <summary>Transparency, 0..1 (the colour's alpha).</summary>
	public override float alpha
	{
		get { return m_Color.a; }
		set { m_Color.a = value; }
	}

	/// <summary>Width in pixels.</summary>
	public int width
	{
		get { return m_Width; }
		set { m_Width = value; }
	}

	/// <summary>Height in pixels.</summary>
	public int height
	{
		get { return m_Height; }
		set { m_Height = value; }
	}

	/// <summary>Draw order within the panel.</summary>
	public int depth
	{
		get { return m_Depth; }
		set { m_Depth = value; }
	}

	/// <summary>The texture the widget draws with (none for a plain widget).</summary>
	public virtual Texture mainTexture
	{
		get { return null; }
		set { }
	}

	/// <summary>Sets width and height.</summary>
	public void SetDimensions(int a_Width, int a_Height)
	{
		m_Width = a_Width;
		m_Height = a_Height;
	}

	/// <summary>Marks the geometry for rebuilding; nothing is drawn here.</summary>
	public void SetDirty()
	{
	}
}
