using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One player's portrait, name, avatar highlight and resource icons in the HUD.
/// </summary>
public class PlayerFrame : MonoBehaviour
{
    #region Variables

    public static PlayerFrame m_Instance;
	public UILabel            m_PlayerName;
	public UISprite           m_Highlight;
    public UITexture          m_PlayerAvatar;
    public UITexture          m_PlayerBackground;
    public UISprite           m_BackgroundFrame;
    public GameObject         m_GemUI;
    public GameObject         m_GoldUI;
  
    public UITexture[]        m_SmallAvatars;
    public UITexture[]        m_LargeAvatars;

    public List<ParticleSystem> m_PlayerParticles = new List<ParticleSystem>();

    private int m_AvatarIndex;


    #endregion

	void Awake()
	{
        m_Instance = this;

        // Caches every child particle system once at wake; systems added later are not in the
        // list.
        ParticleSystem[] _Particles = gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem _Particle in _Particles)
        {
            m_PlayerParticles.Add(_Particle);
        }
    }

    /// <summary>
    /// This would take a list of players instead of four 
    /// separate pieces of data, but the order of that list'd
    /// be important. Player 1 is always the bottom left
    /// Player 2 the bottom right, etc.
    /// </summary>
    public void SetupPlayer(int a_PlayerIndex, string a_PlayerName, int a_PlayerColor, Texture a_Avatar)
    {
        // Player colours start at 1, so colour 1 selects avatar index 0; a colour of 0 gives -1
        // and hides every avatar.
        m_AvatarIndex = a_PlayerColor - 1;

        m_PlayerName.text = a_PlayerName;

		if (m_Highlight != null)
		{
			m_Highlight.gameObject.SetActive(false);
			m_Highlight.enabled = false;
		}    

		m_PlayerAvatar.mainTexture = a_Avatar;

		SetTextureActive(m_SmallAvatars, m_AvatarIndex, true);
		SetTextureActive(m_LargeAvatars, m_AvatarIndex, true);
    }

    /// <summary>
    /// Shows the frame (frames start hidden) with its highlight; DeactivatePlayer turns the highlight off again.
    /// </summary>
    public void ActivatePlayer()
    {
        gameObject.SetActive(true);
        m_Highlight.gameObject.SetActive(true);
        m_Highlight.enabled = true;
    }

    public void DeactivatePlayer()
    {
		//This causes them to turn off, but due to the sprite being at the end of the atlas
		//They're invisible. This prevents the need to swap sprites

		m_Highlight.gameObject.SetActive(false);

        m_BackgroundFrame.gameObject.SetActive(true);

        // Lower this in deactivte
        Vector3 _Pos = m_PlayerName.transform.localPosition;
        // Moves the name label to a fixed local y of 39 when the frame is deactivated.
        _Pos.y = 39;
        m_PlayerName.transform.localPosition = _Pos;
    }
	
	public void ActivateResources(bool a_Gold, bool a_Gem)
	{
		m_GoldUI.SetActive(a_Gold);
		m_GemUI.SetActive(a_Gem);
	}

	private void SetTextureActive(UITexture[] a_Textures, int a_Index, bool a_Active)
	{
		if (a_Textures != null)
		{
			for (int i = 0; i < a_Textures.Length; i++)
			{
				if (a_Textures[i] != null)
				{
					// Shows only the sprite at a_Index and hides the rest; null entries are
					// skipped.
					a_Textures[i].gameObject.SetActive(a_Index == i ? a_Active : !a_Active);
				}
			}
		}
	}
}
