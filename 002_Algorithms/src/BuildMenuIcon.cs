/*
 * Drives one icon slot of a build menu: it tracks a cooldown, gem and gold requirements and a
 * disabled or force-locked state, and shows them by dimming the icon sprite and writing the
 * no-build label. The RequiresGems, RequiresGold and Disabled setters each call
 * CheckIfEnoughResources, which reads the owning player's counts through m_MenuTarget, and then
 * recompute m_CanBuild. Update counts the cooldown down in real-time games and, once it runs out,
 * re-enables the icon through the Disabled setter. Clicks and hovers are passed back to
 * m_MyBuildMenu by m_MenuIndex, and press state is shared through the static m_isTouchBlocked.
 */
using UnityEngine;

public class BuildMenuIcon : MonoBehaviour
{
	public int m_CooldownTurns;
	/// <summary>
	/// Selected state, shown by the ring alpha; it is changed only through ToggleSelectedState.
	/// </summary>
	private bool m_IsActive;
	public bool m_Initialised;
	public bool m_RequiresGems;
	public bool m_RequiresGold;
	public bool m_Disabled;
	/// <summary>
	/// When true, the Disabled setter replaces any assigned value with true, so the icon cannot be
	/// enabled.
	/// </summary>
	public bool m_ForceLocked;
	/// <summary>
	/// Seconds left before the icon can be built again; zero or below counts as ready.
	/// </summary>
	public float m_CooldownRemaining;
	public ProjectileIdentifier m_Type;
	public int m_BuildMenuIndex;

	public UILabel m_NameLabel;

	public UILabel m_NoBuildLabel;

	public UISprite m_IconSprite;
	public UISprite m_IconRing;

	public GameObject m_DefensiveIcon;
	public GameObject m_NetworkIcon;
	public GameObject m_TimerIcon;

	public GameObject m_GemIcon;
	public GameObject m_GoldIcon;

	public GameObject m_BuildTimeComplex;
	public UILabel m_BuildTimeLabel;

	public UIButton m_BackgroundButton;
	public UISprite m_Background;
	public Color m_NormalBGColour;
	public Color m_BrightBGColour;

	public Color m_NormalRedColour;
	public Color m_BrightRedColour;

	public UIButton[ ] m_Highlights;
	public Color m_HighlightBGColour;
	public Color m_HighlightRedColour;

	public TowerNode_Flinger m_MenuTarget;
	public int m_MenuIndex;

	public Shader m_ActiveButtonShader;
	public Shader m_GreyscaleShader;

	public string m_OwnerTag;

	public string m_ProjectileName = "nameless";

	/// <summary>
	/// Gates the countdown in Update; it is cleared when the cooldown ends, and in Start for the
	/// level "SP_Knight_1_1".
	/// </summary>
	public bool m_RunCooldownCheck = true;

	public BuildMenu m_MyBuildMenu;

	/// <summary>
	/// Static, so it is shared by every icon: it is true while an icon is held down and is reset on
	/// release, disable and destroy.
	/// </summary>
	public static bool m_isTouchBlocked = false;

	public bool m_CanBuild = true;

	/// <summary>
	/// Cached result of CheckIfEnoughResources; the countdown in Update only advances while it is
	/// true.
	/// </summary>
	private bool m_EnoughResourcesToBuild = true;

	protected void Start()
	{
		if (m_IconRing != null)
		{
			// The ring starts at alpha 175. ToggleSelectedState changes it only when the selection
			// changes, so it keeps 175 until the first select.
			m_IconRing.color = new Color32(255, 255, 255, 175);
		}

		if (JALVIBEXApplication.loadedLevelName == "SP_Knight_1_1")
		{
			m_RunCooldownCheck = false;
		}
	}

	private void Update()
	{
		// The countdown pauses while the icon is disabled, short of resources or in turn-based
		// rules. For example, 2.3 seconds remaining gives CeilToInt 3 and the label "Ready in 3s".
		if (m_RunCooldownCheck && !m_Disabled && m_EnoughResourcesToBuild && !GameManager.GetInstance().m_GameRules.m_TurnBased)
		{
			if (m_CooldownRemaining > 0.0f)
			{
				m_CooldownRemaining -= Time.deltaTime;
				m_NoBuildLabel.text = "Ready in " + Mathf.CeilToInt(m_CooldownRemaining) + (GameManager.GetInstance().m_GameRules.m_TurnBased ? " turn(s)" : "s");
			}
			else if ( !m_CanBuild)
			{
				m_RunCooldownCheck = false;
				m_NoBuildLabel.text = string.Empty;
				m_NameLabel.text = m_ProjectileName;
				m_IconSprite.color = new Color32(255, 255, 255, 255);
				Disabled = false;
				ToggleSelectedState(m_IsActive);
			}
		}
	}

	public bool RequiresGems
	{
		get{ return m_RequiresGems; }
		// PlayerID is 1-based, so the player list is indexed with PlayerID - 1 here and in
		// CheckIfEnoughResources.
		set
		{ 
			m_RequiresGems = value;
			m_GemIcon.SetActive( m_RequiresGems );
			if ( m_MenuTarget != null )
			{
				CheckIfEnoughResources();

				m_CanBuild = m_CooldownRemaining <= 0.0f && m_EnoughResourcesToBuild;
				if ( m_CanBuild )
				{
					m_NoBuildLabel.text = string.Empty;
					m_IconSprite.color = new Color32( 255, 255, 255, 255 );
					ToggleSelectedState( m_IsActive );
				}
				else
				{
					// The label is rewritten only when gems are short; if the icon is blocked by
					// the cooldown alone, the existing text stays. Gold is checked only to choose
					// the combined message.
					if ( m_RequiresGems && GameManager.Instance.m_PlayerList[ m_MenuTarget.ThisBuilding.m_HitPoints.PlayerID - 1 ].m_GemCount <= 0 )
					{
						if ( m_RequiresGold && GameManager.Instance.m_PlayerList[ m_MenuTarget.ThisBuilding.m_HitPoints.PlayerID - 1 ].m_GoldCount <= 0 )
						{
							m_NoBuildLabel.text = "Need Gold & Gems";
						}
						else
						{
							m_NoBuildLabel.text = "Need Gems";
						}
					}
					// An alpha of 85 out of 255 dims the icon to show that it cannot be built.
					m_IconSprite.color = new Color32( 255, 255, 255, ( byte ) 85 );
				}
			}
		}
	}

	public bool RequiresGold
	{
		get{ return m_RequiresGold; }
		// Mirrors RequiresGems, with the roles of gold and gems swapped.
		set
		{
			m_RequiresGold = value;
			m_GoldIcon.SetActive( m_RequiresGold );
			if ( m_MenuTarget != null )
			{
				CheckIfEnoughResources();

				m_CanBuild = m_CooldownRemaining <= 0.0f && m_EnoughResourcesToBuild;

				if ( m_CanBuild )
				{
					m_NoBuildLabel.text = string.Empty;
					m_IconSprite.color = new Color32( 255, 255, 255, 255 );
					ToggleSelectedState( m_IsActive );
				}
				else
				{
					if ( m_RequiresGold && GameManager.Instance.m_PlayerList[ m_MenuTarget.ThisBuilding.m_HitPoints.PlayerID - 1 ].m_GoldCount <= 0 )
					{
						if ( m_RequiresGems && GameManager.Instance.m_PlayerList[ m_MenuTarget.ThisBuilding.m_HitPoints.PlayerID - 1 ].m_GemCount <= 0 )
						{
							m_NoBuildLabel.text = "Need Gold & Gems";
						}
						else
						{
							m_NoBuildLabel.text = "Need Gold";
						}
					}
					m_IconSprite.color = new Color32( 255, 255, 255, ( byte ) 85 );					
				}
			}
		}
	}

	public int CooldownTurns
	{
		get{ return m_CooldownTurns; }
		set
		{
			m_CooldownTurns = value;
			// A value of zero or below hides the build-time widget. Otherwise the value is shown,
			// with an "s" suffix only in real-time games: 5 shows "5s" in real time and "5" in
			// turn-based rules.
			if ( m_CooldownTurns <= 0 )
			{
				m_BuildTimeComplex.SetActive( false );
			}
			else
			{
				m_BuildTimeComplex.SetActive( true );
				m_BuildTimeLabel.text = m_CooldownTurns.ToString() + ( GameManager.GetInstance().m_GameRules.m_TurnBased ? string.Empty : "s" );
			}
		}
	}

	public bool Disabled
	{
		get
		{
			return m_Disabled;
		}

		set
		{
			// A force lock overrides the caller, so Disabled = false is still stored as true.
			if ( m_ForceLocked )
			{
				value = true;
			}
			m_Disabled = value;

			CheckIfEnoughResources();

			m_CanBuild = m_CooldownRemaining <= 0.0f && m_EnoughResourcesToBuild;
		
			// Only here does the menu's sprite get refreshed through SetIconSprite; the icon must
			// be both ready and not disabled.
			if ( m_CanBuild && !m_Disabled )
			{
				m_NoBuildLabel.text = string.Empty;
				m_IconSprite.color = new Color32( 255, 255, 255, 255 );
				m_MyBuildMenu.SetIconSprite( this );
				ToggleSelectedState(m_IsActive);
			}
			else
			{
				// If the icon is not disabled but is blocked by cooldown or resources, only the
				// sprite is dimmed and the label is left as it is.
				if ( m_Disabled )
				{
					m_NoBuildLabel.text = "Ready in " + Mathf.CeilToInt( m_CooldownRemaining ) + ( GameManager.GetInstance().m_GameRules.m_TurnBased ? " turn(s)" : "s" );

					// In an active campaign, a projectile that CampaignEnabledProjectiles does not
					// allow shows the translated "Disabled" text in place of the countdown.
					if ( CampaignQuest.CampaignActive && CampaignEnabledProjectiles.m_Instance != null && !CampaignEnabledProjectiles.m_Instance.CheckProjectile( m_Type ) )
					{
						m_NoBuildLabel.text = I18nManager.GetTranslatedString( "Disabled" );
					}
				}
				m_IconSprite.color = new Color32( 255, 255, 255, ( byte ) 85 );
			}
		}
	}

	public void SetName(string a_ProjectileName)
	{
		m_ProjectileName = a_ProjectileName;
		m_NameLabel.text = a_ProjectileName;
	}

	public void OnClick()
	{
		m_MyBuildMenu.SelectProjectile( m_MenuIndex );
	}

	protected void OnPress( bool isDown )
	{
		m_isTouchBlocked = isDown;
	}

	protected void OnRelease()
	{
		m_isTouchBlocked =false;
	}

	protected void OnDisable()
	{
		m_isTouchBlocked = false;
	}

	protected void OnDestroy()
	{
		m_isTouchBlocked = false;
	}

	public void ToggleSelectedState(bool a_Selected)
	{
		// The ring is changed only on a transition, so a repeated call with the same value does
		// nothing.
		if (a_Selected && !m_IsActive)
		{
			if(m_IconRing != null)
			{
				m_IconRing.color = new Color32( 255, 255, 255, 255);
			}
			m_IsActive = true;
		}
		else if (!a_Selected && m_IsActive)
		{
			if (m_IconRing != null)
			{
				m_IconRing.color = new Color32(255,255,255,135);
			}
			m_IsActive = false;
		}
	}

	public void MakeBlank(bool a_Blank)
	{
		m_NoBuildLabel.gameObject.SetActive(!a_Blank);
		m_NameLabel.gameObject.SetActive(!a_Blank);
		m_IconSprite.gameObject.SetActive(!a_Blank);

        Collider collide = this.GetComponent<Collider>();
        if (collide != null)
		{
			collide.enabled = !a_Blank;
			// Deactivating and reactivating the object fires this script's OnDisable, which clears
			// m_isTouchBlocked. It also leaves the object active, even if it was inactive before.
			this.gameObject.SetActive(false);
			this.gameObject.SetActive(true);
		}
		if (a_Blank)
		{
			// Blanking hides every badge, but unblanking restores only the labels, the icon sprite
			// and the collider; the badges come back only through their own setters.
			m_BuildTimeComplex.SetActive( false );
			m_GemIcon.SetActive( false );
			m_GoldIcon.SetActive( false );
			m_DefensiveIcon.SetActive(false);
            // The network and timer icons are optional and null-checked, while the defensive, gem
            // and gold icons are used directly.
            if (m_NetworkIcon != null)
			{
				m_NetworkIcon.SetActive( false );
			}
			if ( m_TimerIcon != null )
			{
				m_TimerIcon.SetActive( false );
			}
		}
	}

	private void OnHover(bool over)
	{
		if ( over )
		{
			E3CrappySoundManager.Play2DSound( E3CrappySoundManager.instance.m_SFX_HighlightBuildIcon, -1 );
			m_MyBuildMenu.ActivateBuildIcon( m_MenuIndex );
		}
	}

	public void SetBackgroundColour( bool a_IsTower )
	{
		if ( m_BackgroundButton != null )
		{
			// Towers get the Normal/Bright BG colour pair; anything else gets the Red pair.
			m_BackgroundButton.defaultColor = a_IsTower == true ? m_NormalBGColour : m_NormalRedColour;
			m_BackgroundButton.pressed = a_IsTower == true ? m_BrightBGColour : m_BrightRedColour;

			Color tempcolour = m_BackgroundButton.defaultColor;
			// The hover colour is the default colour at 25% alpha.
			tempcolour.a = 0.25f;
			m_BackgroundButton.hover = tempcolour;

			Color tempcolour2 = m_BackgroundButton.pressed;

			// The highlights default to the pressed colour made fully transparent and hover as the
			// same colour fully opaque, so they are invisible until hovered.
			tempcolour2.a = 0.0f;
			Color transcol = tempcolour2;

			tempcolour2.a = 1.0f;

			foreach (UIButton button in m_Highlights )
			{
				button.defaultColor = transcol;
				button.hover = tempcolour2;
				button.pressed = a_IsTower == true ? m_HighlightBGColour : m_HighlightRedColour;
			}
		}

		if ( m_Background != null )
		{
			m_Background.color = a_IsTower == true ? m_NormalBGColour : m_NormalRedColour;
		}
	}

	private void CheckIfEnoughResources()
	{
		// The result is true when each required resource has a count above zero, and true when
		// nothing is required. Short-circuiting means m_MenuTarget is read only when a requirement
		// is set. Example: gems required with a gem count of 0 gives false.
		m_EnoughResourcesToBuild = ( !m_RequiresGems || ( m_RequiresGems && GameManager.Instance.m_PlayerList[ m_MenuTarget.ThisBuilding.m_HitPoints.PlayerID - 1 ].m_GemCount > 0 ) ) && ( !m_RequiresGold || ( m_RequiresGold && GameManager.Instance.m_PlayerList[ m_MenuTarget.ThisBuilding.m_HitPoints.PlayerID - 1 ].m_GoldCount > 0 ) );
	}
}
