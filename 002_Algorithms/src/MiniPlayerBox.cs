/*
 * Keeps a small per-player HUD box in step with one Player. Setup binds the box to a player and
 * copies its name, portrait and colour. It then subscribes to the gold, gem, unit and score change
 * events and runs each handler once with the current values, after which the events alone keep the
 * box current. OnDestroy removes the same handlers. SetupQuickChatMenu depends on Setup having
 * stored a player first.
 */
using UnityEngine;

public class MiniPlayerBox : MonoBehaviour 
{
    public UISprite m_CommanderIcon;
    public UILabel m_PlayerName;
    public UILabel m_ScoreLabel;
    public GameObject m_GoldIcon;
    public GameObject m_GemsIcon;
    public GameObject m_ScoreHolder;

    public UIWidget[] m_Colourables;

    public UILabel m_UnitsCount; //upgrade commander unit count panel directly on the HUD, instead of opening another toggled menu. (This should make it quicker to make decisions on the battlefield, and thus a more strategic game. 
    private Player m_Player;

    [SerializeField] private UIElement_QuickChatMenu m_QuickChatMenu;
    public UIElement_QuickChatMenu QuickChatMenuUIElement { get { return m_QuickChatMenu; } }

    public void Setup(Player a_Player)
    {
        // Detaches from the previously bound player so its events stop writing into this box after
        // a rebind.
        if (m_Player != null)
        {
            m_Player.m_GoldChangedEvent -= OnGoldChanged;
            m_Player.m_GemsChangedEvent -= OnGemsChanged;
            m_Player.m_NumWarriorsChangedEvent -= OnUnitCountChanged;
            m_Player.m_ScoreChangedEvent -= OnScoreChanged;
        }
        m_Player = a_Player;

        if (m_PlayerName != null)
        {
            m_PlayerName.text = a_Player.m_PlayerName;
        }
        SetCommanderIcon(a_Player.m_Commander.CommanderID);
        gameObject.SetActive(true);

        a_Player.m_GoldChangedEvent += OnGoldChanged;
        a_Player.m_GemsChangedEvent += OnGemsChanged;
        m_Player.m_NumWarriorsChangedEvent += OnUnitCountChanged;

        // Called once by hand so the icons and unit label show the current counts before any
        // change event fires.
        OnGoldChanged(a_Player.m_GoldCount);
        OnGemsChanged(a_Player.m_GemCount);
        OnUnitCountChanged(a_Player.WarriorsCount);

        // The score panel and its event are used only when the match is won by reaching a score
        // limit; the label starts at 0 of that limit.
        if (GameManager.Instance.m_GameRules.VictoryCondition == GameConditions.VictoryConditionType.ScoreLimit)
        {
            m_ScoreHolder.SetActive(true);
            m_ScoreLabel.text = string.Format("0 / {0}", GameManager.Instance.m_GameRules.m_ScoreLimit);

            a_Player.m_ScoreChangedEvent += OnScoreChanged;
        }

        SetColour(a_Player);

    }

    public void SetupQuickChatMenu(QuickChat_SCC a_QuickChatManager)
    {
        // Before Setup has run there is no player, so the quick chat menu is left uninitialised.
        if (m_Player != null && QuickChatMenuUIElement != null)
        {
            QuickChatMenuUIElement.Initialise(a_QuickChatManager, m_Player);
        }
    }

    void OnDestroy()
    {
        if (m_Player != null)
        {
            m_Player.m_GoldChangedEvent -= OnGoldChanged;
            m_Player.m_GemsChangedEvent -= OnGemsChanged;
            m_Player.m_NumWarriorsChangedEvent -= OnUnitCountChanged;
            m_Player.m_ScoreChangedEvent -= OnScoreChanged;
        }
    }

    public void SetColour(Player a_Player)
    {
        // Every colourable widget gets the same colour, picked from the player's colour and race.
        for(int i = 0; i < m_Colourables.Length; i++)
        {
            m_Colourables[i].color = TeamColorPicker.GetPlayerColor(a_Player.m_PlayerColor, a_Player.m_Race.m_PlayerRace);
        }
    }

    public void SetCommanderIcon(CommanderCharacter a_Commander)
    {
        if (m_CommanderIcon != null)
        {
            // Only these four commanders have portraits here; any other value leaves the current
            // sprite unchanged.
            switch (a_Commander)
            {
                case CommanderCharacter.HUMAN_KNIGHT:
                    m_CommanderIcon.spriteName = "commanderPortrait-HumanKnight";
                    break;
                case CommanderCharacter.HUMAN_PEON:
                    m_CommanderIcon.spriteName = "commanderPortrait-HumanPeon";
                    break;
                case CommanderCharacter.LIZARD_KNIGHT:
                    m_CommanderIcon.spriteName = "commanderPortrait-LizardBrute";
                    break;
                case CommanderCharacter.LIZARD_SHAMAN:
                    m_CommanderIcon.spriteName = "commanderPortrait-LizardShaman";
                    break;
                default:
                    break;
            }
        }
    }

    private void OnGoldChanged(int a_NewCount)
    {
        // The icon is shown only while the count is positive, so a count of 0 hides it.
        m_GoldIcon.SetActive(a_NewCount > 0);
    }

    private void OnGemsChanged(int a_NewCount)
    {
        m_GemsIcon.SetActive(a_NewCount > 0);
    }

    private void OnUnitCountChanged(int a_NewCount)
    {
        if (m_UnitsCount != null)
        {
            // The cap is the constant 15, so 7 units shows as "7/15".
            m_UnitsCount.text = a_NewCount.ToString() + "/" + (15).ToString();
        }
    }

    private void OnScoreChanged(int a_Score)
    {
        // The limit is read again on each change, so the label follows the current game rules.
        m_ScoreLabel.text = string.Format("{0} / {1}", a_Score, GameManager.Instance.m_GameRules.m_ScoreLimit);
    }
}
