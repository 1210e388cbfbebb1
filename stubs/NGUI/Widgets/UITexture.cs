// Stand-in for NGUI's UITexture: keeps the texture and shader; nothing is drawn.
using UnityEngine;

/// <summary>A widget showing a whole texture.</summary>
public class UITexture : UIWidget
{
	[SerializeField] Texture m_Texture;
	[SerializeField] Shader m_Shader;

	/// <summary>The texture shown.</summary>
	public override Texture mainTexture
	{
		get { return m_Texture; }
		set { m_Texture = value; }
	}

	/// <summary>The shader the texture is drawn with.</summary>
	public Shader shader
	{
		get { return m_Shader; }
		set { m_Shader = value; }
	}
}
