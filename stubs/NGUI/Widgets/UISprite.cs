// Stand-in for NGUI's UISprite: keeps atlas, sprite name, fill amount and invert; nothing is drawn.
using UnityEngine;

/// <summary>A widget showing one sprite of an atlas.</summary>
public class UISprite : UIWidget
{
	[SerializeField] UIAtlas m_Atlas;
	[SerializeField] string m_SpriteName;
	[SerializeField] float m_FillAmount = 1f;

	/// <summary>For filled sprites: fill the other way.</summary>
	public bool invert = false;

	/// <summary>The atlas the sprite comes from.</summary>
	public UIAtlas atlas
	{
		get { return m_Atlas; }
		set { m_Atlas = value; }
	}

	/// <summary>The sprite's name in the atlas.</summary>
	public string spriteName
	{
		get { return m_SpriteName; }
		set { m_SpriteName = value; }
	}

	/// <summary>For filled sprites: how much is shown, 0..1.</summary>
	public float fillAmount
	{
		get { return m_FillAmount; }
		set { m_FillAmount = Mathf.Clamp01(value); }
	}

	/// <summary>The atlas texture.</summary>
	public override Texture mainTexture
	{
		get { return m_Atlas != null ? m_Atlas.texture : null; }
		set { }
	}
}
