/*
 * Drives one local player's slot in a pre-match selection screen, moving through slot-type choice,
 * commander choice, trait-build choice and a ready state. The SelectingSlotType,
 * CurrentController, SelectingTraits and Ready setters each store a flag and toggle the matching
 * widgets. NextCommander and PrevCommander read those flags to decide whether input toggles the
 * slot type, cycles the commander or flips the build. A static table shared by all instances maps
 * each commander to two preset trait lists. Index 0 is used normally and index 1 when
 * m_DefensiveBuild is set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LocalPlayerMenuUI.
/// </summary>
public class LocalPlayerMenuUI : MonoBehaviour
{

    /// <summary>
    /// NextCommander and PrevCommander only swap between EMPTY and PLAYER. A slot in AI is left
    /// unchanged by them and is shown as a player slot.
    /// </summary>
    public enum SlotType
    {
        EMPTY = 0,
        AI = 1,
        PLAYER = 2
    }

    //STATIC -- Hard-coded "preset" commander builds. 
    private static Dictionary<CommanderCharacter, List<TraitData>[]> m_CommanderBuilds = 
        new Dictionary<CommanderCharacter, List<TraitData>[]>()
        {
            {
                CommanderCharacter.HUMAN_KNIGHT, 
                new List<TraitData>[]
                {
                    new List<TraitData>( new TraitData[]{ 
                        new TraitData(TraitID.Incendiary_Keg, null, 1, 1, 1), 
                        new TraitData(TraitID.Trebuchet_Master, null, 5, 5, 5),
                        new TraitData(TraitID.Hastey_Tactics, null, 2, 5, 5)
                    }),
                    new List<TraitData>( new TraitData[]{ 
                        new TraitData(TraitID.Napalm_Mines, null, 1, 1, 1), 
                        new TraitData(TraitID.Hastey_Tactics, null, 5, 5, 5),
                        new TraitData(TraitID.Trebuchet_Master, null, 2, 5, 5)
                    })
                }
            },
            {
                CommanderCharacter.HUMAN_PEON, 
                new List<TraitData>[]
                {
                    new List<TraitData>( new TraitData[]{
                        new TraitData(TraitID.Calibration_Master, null, 1, 1, 1), 
                        new TraitData(TraitID.PyroExpert, null, 5, 5, 5),
                        new TraitData(TraitID.Fast_Reload, null, 2, 5, 5)
                    }),
                    new List<TraitData>( new TraitData[]{ 
                        new TraitData(TraitID.Peon_Medics, null, 1, 1, 1), 
                        new TraitData(TraitID.Fast_Reload, null, 5, 5, 5),
                        new TraitData(TraitID.PyroExpert, null, 2, 5, 5)
                    })
                }
            },
            {
                CommanderCharacter.LIZARD_KNIGHT, 
                new List<TraitData>[]
                {
                    new List<TraitData>( new TraitData[]{ 
                        new TraitData(TraitID.Hero_Unit, null, 1, 1, 1), 
                        new TraitData(TraitID.Motivated_Warriors, null, 5, 5, 5),
                        new TraitData(TraitID.Fast_AntiGround, null, 2, 5, 5)
                    }),
                    new List<TraitData>( new TraitData[]{ 
                        new TraitData(TraitID.Resilliant_Units, null, 1, 1, 1), 
                        new TraitData(TraitID.Fast_AntiGround, null, 5, 5, 5),
                        new TraitData(TraitID.Motivated_Warriors, null, 2, 5, 5)
                    })
                }
            },
            {
                CommanderCharacter.LIZARD_SHAMAN, 
                new List<TraitData>[]
                {
                    new List<TraitData>( new TraitData[]{ 
                        new TraitData(TraitID.Empowering_Madness, null, 1, 1, 1), 
                        new TraitData(TraitID.Expanded_Madness, null, 5, 5, 5),
                        new TraitData(TraitID.Lightning_Rods, null, 2, 5, 5)
                    }),
                    new List<TraitData>( new TraitData[]{ 
                        new TraitData(TraitID.Storm_Conduit, null, 1, 1, 1), 
                        new TraitData(TraitID.Lightning_Rods, null, 5, 5, 5),
                        new TraitData(TraitID.Expanded_Madness, null, 2, 5, 5)
                    })
                }
            }
        };

    //Inspector Only
    [SerializeField] private Color32 m_ReadyColour = new Color32(247, 223, 166, 255);
    /// <summary>
    /// Restored by ResetState and whenever Ready is set to false.
    /// </summary>
    [SerializeField] private Color32 m_NotReadyColour = Color.white;
    /// <summary>
    /// The banner has three alpha levels in this class: this value while idle or not ready, 0.7
    /// once a controller joins, and 1 when ready.
    /// </summary>
    [Range(0, 1)] [SerializeField] private float m_DeactivatedAlpha = 0.5f;
    [SerializeField] private int m_ControllerMapping;
    [SerializeField] private UILabel m_CharacterName; 
    [SerializeField] private UnityEngine.GameObject m_KeyboardControlsSlotType;
    [SerializeField] private UnityEngine.GameObject m_KeyboardControls;
    [SerializeField] private UnityEngine.GameObject m_KeyboardControlsTraits;
    [SerializeField] private UISprite m_CommanderGraphic;
    [SerializeField] private UIWidget m_BannerGroup;
    [SerializeField] private UILabel m_HintLabel;
    /// <summary>
    /// Null entries are skipped when the icons are toggled.
    /// </summary>
    [SerializeField] private UnityEngine.GameObject[] m_ConsoleIcons;
    [SerializeField] private LocalPlayerTraitUI m_TraitUI;
    [SerializeField] private UnityEngine.GameObject m_TraitDetails;
    //Ready UI
    [SerializeField] private UnityEngine.GameObject m_ReadyBanner;
    //Slot As Empty UI
    [SerializeField] private UnityEngine.GameObject m_SlotAsPlayer;
    [SerializeField] private UnityEngine.GameObject m_SlotAsEmpty;

    //Instance Vars
    private SlotType m_SlotType = SlotType.PLAYER;
    /// <summary>
    /// Null means no controller has joined this slot. While it is null, commander cycling does
    /// nothing.
    /// </summary>
    private Controller m_CurrentMappedController = null;
    /// <summary>
    /// Treated as an integer from 0 to 3. RandomizeCommander draws from that range, and
    /// Next/PrevCommander wrap at its ends.
    /// </summary>
    private CommanderCharacter m_CurrentCharacter;
    private bool m_SelectingSlotType = false;
    /// <summary>
    /// Selects build index 1 and the LeftBranch title when true. ResetState does not change it, so
    /// the last build choice carries over.
    /// </summary>
    private bool m_DefensiveBuild = false;
    private bool m_SelectingTraits = false;
    private bool m_Ready = false;

    /// <summary>
    /// Every call that passes this constant hides the console icons.
    /// </summary>
    private static readonly bool SHOW_CONSOLE_ICONS = false;
    private const string PRESS_BUTTON_TO_JOIN_STRING = "Press a button to join";

    public bool SelectingSlotType
    {
        get{ return m_SelectingSlotType; }
        set
        {
            m_SelectingSlotType = value;

            if( m_SelectingSlotType )
            {
                // Entering slot selection always starts from PLAYER, so an earlier EMPTY choice is
                // not kept.
                m_SlotType = SlotType.PLAYER;
                ShowCorrectSlotType();
                m_KeyboardControlsSlotType.SetActive( true );
                m_CharacterName.gameObject.SetActive( false );
                m_HintLabel.text = string.Empty;
                SetConsoleIconsActive( false );
            }
            else
            {
                // Leaving slot selection hides both slot options and every control hint, returning
                // the slot to the dimmed join prompt.
                m_SlotAsPlayer.SetActive( false );
                m_SlotAsEmpty.SetActive( false );
                m_KeyboardControls.SetActive( false );
                m_KeyboardControlsSlotType.SetActive( false );
                m_KeyboardControlsTraits.SetActive( false );
                m_CharacterName.gameObject.SetActive( false );
                m_HintLabel.text = PRESS_BUTTON_TO_JOIN_STRING;
                SetConsoleIconsActive( SHOW_CONSOLE_ICONS );
                m_BannerGroup.alpha = m_DeactivatedAlpha;
            }
        }
    }

    public bool SlotIsEmpty
    {
        get{ return m_SlotType == SlotType.EMPTY; }
    }

    /// <summary>
    /// Returns the list held in the static table, not a copy. A caller that modifies it changes
    /// that preset for every slot.
    /// </summary>
    public List<TraitData> GetCurrentTraits
    {
        get
        {
            int _Index = m_DefensiveBuild ? 1 : 0;
            return m_CommanderBuilds[m_CurrentCharacter][_Index];
        }
    }

    public CommanderCharacter CurrentCharacter
    {
        get{ return m_CurrentCharacter; }
    }

    public Controller CurrentController
    {
        get{ return m_CurrentMappedController; }
        set
        {
            m_CurrentMappedController = value; 

            if( m_CurrentMappedController != null )
            {
                m_CommanderGraphic.gameObject.SetActive( true );
                // The commander is randomised before its name is written, so the label matches the
                // portrait.
                RandomizeCommander();
                m_CharacterName.gameObject.SetActive( true );
                m_CharacterName.text = CommanderInfoHelper.GetCommanderName( m_CurrentCharacter );
                m_KeyboardControls.SetActive( true );
                m_HintLabel.text = string.Empty;
                SetConsoleIconsActive( false );
                m_BannerGroup.alpha = 0.7f;
            }
            else
            {
                // Outside controller setup mode, clearing the controller only hides the graphic,
                // trait panel and name. The labels and alpha are left as they were.
                if( LocalPlayerSelectionManager.m_ControllerSetupMode )
                {
                    m_KeyboardControls.SetActive( false );
                    m_CharacterName.text = PRESS_BUTTON_TO_JOIN_STRING;
                    m_HintLabel.text = PRESS_BUTTON_TO_JOIN_STRING;
                    SetConsoleIconsActive( SHOW_CONSOLE_ICONS );
                    m_BannerGroup.alpha = m_DeactivatedAlpha;
                }

                m_CommanderGraphic.gameObject.SetActive( false );
                m_TraitUI.gameObject.SetActive( false );
                m_CharacterName.gameObject.SetActive( false );
            }
        }
    }

    public bool SelectingTraits
    {
        get{ return m_SelectingTraits; }
        set
        {
            m_SelectingTraits = value;

            if( m_SelectingTraits )
            {
                int _Index = m_DefensiveBuild ? 1 : 0;
                List<TraitData> _traits = m_CommanderBuilds[m_CurrentCharacter][_Index];
                // Reads exactly three entries, and each preset list holds three. For a defensive
                // build the title uses LeftBranch, otherwise RightBranch.
                m_TraitUI.SetupTraitDescriptions( _traits[0], _traits[1], _traits[2], CommanderInfoHelper.GetTitle( m_CurrentCharacter, m_DefensiveBuild ? TraitFocus.LeftBranch : TraitFocus.RightBranch ) );
                m_TraitUI.gameObject.SetActive( true );
                m_HintLabel.text = string.Empty;
                m_TraitDetails.SetActive( true );
                m_KeyboardControlsTraits.SetActive( true );
                m_KeyboardControls.SetActive( false );
            }
            else
            {
                m_KeyboardControls.SetActive( true );
                m_KeyboardControlsTraits.SetActive( false );
                m_TraitUI.gameObject.SetActive( false );
                m_HintLabel.text = string.Empty;
            }

            // Console icons are hidden whether trait selection is turned on or off.
            SetConsoleIconsActive( false );
        }
    }

    public bool Ready
    {
        get{ return m_Ready; }
        set
        {
            m_Ready = value;

            if( m_Ready )
            {
                m_CharacterName.color = m_ReadyColour;
                m_TraitUI.CommanderTitle.color = m_ReadyColour;
                m_HintLabel.color = m_ReadyColour;
                m_HintLabel.text = string.Empty;
                // Writes the field instead of the property. The trait panel therefore stays
                // visible in the ready colour, and only the details and trait controls are hidden.
                m_SelectingTraits = false;
                SetConsoleIconsActive( false );
                m_TraitDetails.SetActive( false );
                m_BannerGroup.alpha = 1;
                m_KeyboardControlsTraits.SetActive( false );
            }
            else
            {
                m_CharacterName.color = m_NotReadyColour;
                m_TraitUI.CommanderTitle.color = m_NotReadyColour;
                m_HintLabel.color = m_NotReadyColour;
                // Un-readying goes through the property, which re-enters trait selection and
                // redraws the current build's descriptions.
                SelectingTraits = true;
                m_BannerGroup.alpha = m_DeactivatedAlpha;
            }

            // The ready banner follows the flag in both branches.
            m_ReadyBanner.SetActive( m_Ready );
        }
    }


    /// <summary>
    /// Awake.
    /// </summary>
    private void Awake()
    {
        // A slot that starts with no controller begins dimmed.
        if( m_CurrentMappedController == null )
        {
            m_BannerGroup.alpha = m_DeactivatedAlpha;
        }

        m_ReadyBanner.SetActive( false );
        m_KeyboardControlsSlotType.SetActive( false );
    }

    /// <summary>
    /// Reset everything.
    /// </summary>
    public void ResetState()
    {
        // Fields are assigned directly so no property setter runs its widget changes. Slot type,
        // commander, build choice and banner alpha are left unchanged.
        m_ReadyBanner.SetActive( false );
        m_Ready = false;
        m_SelectingTraits = false;
        m_SelectingSlotType = false;
        m_HintLabel.text = PRESS_BUTTON_TO_JOIN_STRING;
        m_CharacterName.text = PRESS_BUTTON_TO_JOIN_STRING;
        SetConsoleIconsActive( SHOW_CONSOLE_ICONS );
        // Clearing the field skips the CurrentController setter, so neither its setup-mode branch
        // nor a new random commander runs.
        m_CurrentMappedController = null;
        m_CommanderGraphic.gameObject.SetActive( false );
        m_TraitUI.gameObject.SetActive( false );
        m_SlotAsPlayer.SetActive( false );
        m_SlotAsEmpty.SetActive( false );
        m_KeyboardControls.SetActive( false );
        m_KeyboardControlsSlotType.SetActive( false );
        m_KeyboardControlsTraits.SetActive( false );
        m_CharacterName.color = m_NotReadyColour;
        m_TraitUI.CommanderTitle.color = m_NotReadyColour;
        m_HintLabel.color = m_NotReadyColour;
    }

    /// <summary>
    /// HidePressAnyButtonText.
    /// </summary>
    public void HidePressAnyButtonText()
    {
        // Blanks both prompt labels without touching the slot's state flags.
        m_CharacterName.text = string.Empty;
        m_HintLabel.text = string.Empty;
        SetConsoleIconsActive( false );
    }

    /// <summary>
    /// RandomizeCommander.
    /// </summary>
    public void RandomizeCommander()
    {
        // The integer overload excludes the upper bound, so the result is 0, 1, 2 or 3.
        m_CurrentCharacter = (CommanderCharacter)UnityEngine.Random.Range( 0, 4 );
        m_CommanderGraphic.spriteName = GetSpriteRef( m_CurrentCharacter );
    }

    /// <summary>
    /// NextCommander.
    /// </summary>
    public void NextCommander()
    {
        // Input is ignored during the start countdown and while ready. Otherwise slot-type
        // selection takes precedence over commander cycling, and commander cycling over trait
        // selection.
        if( !CustomMatchUIManager.Instance.LocalSelectionWindow.IsCountingDownToStart )
        {
            if( !m_Ready )
            {
                if( m_SelectingSlotType )
                {
                    if( m_SlotType == SlotType.EMPTY )
                    {
                        m_SlotType = SlotType.PLAYER;
                    }
                    else if( m_SlotType == SlotType.PLAYER )
                    {
                        m_SlotType = SlotType.EMPTY;
                    }

                    ShowCorrectSlotType(); 
                }
                else if( !m_SelectingTraits )
                {
                    if( m_CurrentMappedController != null )
                    {
                        // Steps forward with wrap-around: from 3, adding 1 gives 4, which exceeds
                        // 3 and becomes 0.
                        int _CommanderCharInt = ((int)m_CurrentCharacter) + 1;

                        if( _CommanderCharInt > 3 )
                        {
                            _CommanderCharInt = 0;
                        }

                        m_CurrentCharacter = (CommanderCharacter)_CommanderCharInt;
                        m_CharacterName.text = CommanderInfoHelper.GetCommanderName( m_CurrentCharacter );
                        m_CommanderGraphic.spriteName = GetSpriteRef( m_CurrentCharacter );
                    }
                }
                else if( m_SelectingTraits )
                {
                    // There are only two builds, so flipping the flag alternates between index 0
                    // and 1. Next and Prev have the same effect here.
                    m_DefensiveBuild = !m_DefensiveBuild;
                    int _Index = m_DefensiveBuild ? 1 : 0;
                    List<TraitData> _traits = m_CommanderBuilds[m_CurrentCharacter][_Index];
                    m_TraitUI.SetupTraitDescriptions( _traits[0], _traits[1], _traits[2], CommanderInfoHelper.GetTitle( m_CurrentCharacter, m_DefensiveBuild ? TraitFocus.LeftBranch : TraitFocus.RightBranch ) );
                }
            }
        }
    }

    /// <summary>
    /// PrevCommander.
    /// </summary>
    public void PrevCommander()
    {
        if( !CustomMatchUIManager.Instance.LocalSelectionWindow.IsCountingDownToStart )
        {
            if( !m_Ready )
            {
                if( m_SelectingSlotType )
                {
                    if( m_SlotType == SlotType.EMPTY )
                    {
                        m_SlotType = SlotType.PLAYER;
                    }
                    else if( m_SlotType == SlotType.PLAYER )
                    {
                        m_SlotType = SlotType.EMPTY;
                    }

                    ShowCorrectSlotType(); 
                }
                else if( !m_SelectingTraits )
                {
                    if( m_CurrentMappedController != null )
                    {
                        // Steps backward with wrap-around: from 0, subtracting 1 gives -1, which
                        // becomes 3.
                        int _CommanderCharInt = ((int)m_CurrentCharacter) - 1;

                        if( _CommanderCharInt < 0 )
                        {
                            _CommanderCharInt = 3;
                        }

                        m_CurrentCharacter = (CommanderCharacter)_CommanderCharInt;
                        m_CharacterName.text = CommanderInfoHelper.GetCommanderName( m_CurrentCharacter );
                        m_CommanderGraphic.spriteName = GetSpriteRef( m_CurrentCharacter );
                    }
                }
                else if( m_SelectingTraits )
                {
                    // Same toggle as in NextCommander. Either direction switches to the other
                    // preset and redraws its three traits and title.
                    m_DefensiveBuild = !m_DefensiveBuild;
                    int _Index = m_DefensiveBuild ? 1 : 0;
                    List<TraitData> _traits = m_CommanderBuilds[m_CurrentCharacter][_Index];
                    m_TraitUI.SetupTraitDescriptions( _traits[0], _traits[1], _traits[2], CommanderInfoHelper.GetTitle( m_CurrentCharacter, m_DefensiveBuild ? TraitFocus.LeftBranch : TraitFocus.RightBranch ) );
                }
            }
        }
    }

    /// <summary>
    /// GetSpriteRef.
    /// </summary>
    private string GetSpriteRef( CommanderCharacter a_CharID )
    {
        // Any value outside the four known commanders gets an empty sprite name.
        switch( a_CharID )
        {
            case CommanderCharacter.HUMAN_KNIGHT: return "CommanderHumanKnight_SelectionPortrait";
            case CommanderCharacter.HUMAN_PEON: return "CommanderHumanPeon_SelectionPortrait";
            case CommanderCharacter.LIZARD_KNIGHT: return "CommanderLizardWarrior_SelectionPortrait";
            case CommanderCharacter.LIZARD_SHAMAN: return "CommanderLizardPeon_SelectionPortrait";
            default: return string.Empty;
        }
    }

    /// <summary>
    /// ConfirmedAsEmpty.
    /// </summary>
    public void ConfirmedAsEmpty()
    {
        // ResetState runs first because it writes the join prompt, which the following lines then
        // blank. Reversing the order would bring the prompt back.
        ResetState();
        m_CharacterName.text = string.Empty;
        m_HintLabel.text = string.Empty;
        SetConsoleIconsActive( false );
        m_SlotType = SlotType.EMPTY;
        ShowCorrectSlotType();
        m_BannerGroup.alpha = m_DeactivatedAlpha;
    }

    /// <summary>
    /// ShowCorrectSlotType.
    /// </summary>
    private void ShowCorrectSlotType()
    {
        // Exactly one of the two slot options is visible: the empty one only for EMPTY, the player
        // one for PLAYER and AI.
        m_SlotAsPlayer.SetActive( !SlotIsEmpty );
        m_SlotAsEmpty.SetActive( SlotIsEmpty );
    }

    /// <summary>
    /// Set Console Icons Active.
    /// </summary>
    private void SetConsoleIconsActive( bool a_Active )
    {
        // Skipping null entries allows the inspector array to contain unassigned slots.
        for( int i = 0; i < m_ConsoleIcons.Length; ++i )
        {
            if( m_ConsoleIcons[i] != null )
            {
                m_ConsoleIcons[i].SetActive( a_Active );
            }
        }
    }
}
