/*
 * Displays one trait node: level text, icon, frame and connector colours by state, and a
 * description on hover. Initialize detaches the previous node's callbacks and attaches its own, so
 * later node events drive the colours. A click asks the current commander to level the trait at
 * this slot's branch and depth. Every level refresh marks CommanderDataUI as changed, which later
 * triggers a server sync.
 */
using UnityEngine;

public class TraitUI : MonoBehaviour {

    private TraitData m_CurrentTrait;

    /// <summary>
    /// m_Branch and m_Depth are passed to LevelUpTrait and must match the position TraitManager
    /// binds this slot to.
    /// </summary>
    [SerializeField]
    private int m_Branch;

    [SerializeField]
    private int m_Depth;

    public Color32 m_LockedColour;
    public Color32 m_ActiveColour;
    public Color32 m_MaxedColour;
  
    public UISprite m_TraitImage;
    public UILabel m_TraitLevel;
    public UISprite m_TraitFrame;
    public UISprite m_ParentBar;
    public UILabel m_TraitInfo;
    public UILabel m_TraitTitle;

    public void Initialize(TraitData a_Trait)
    {
        // Clears the old node's fields so it no longer drives this slot; this also drops any
        // listeners set through TraitTree.HookupEventListeners.
        if(m_CurrentTrait != null)
        {
            m_CurrentTrait.OnLevelChanged = null;
            m_CurrentTrait.OnUnlockStateChanged = null;
        }

        m_CurrentTrait = a_Trait;

        m_CurrentTrait.OnLevelChanged = OnLevelChanged;
        m_CurrentTrait.OnUnlockStateChanged = OnUnlockChanged;

        m_TraitLevel.text = string.Format("{0}/{1}", m_CurrentTrait.Level, m_CurrentTrait.MaxLevel);

        // Unlocked and at max uses the maxed colour, unlocked below max the active colour, and
        // locked the locked colour.
        if (m_CurrentTrait.IsUnlocked)
        {
            if(m_CurrentTrait.Level == m_CurrentTrait.MaxLevel)
            {
                if (m_TraitFrame != null) 
                {
                    UIButton button = m_TraitFrame.GetComponent<UIButton>();
                    if (button != null)
                    {
                        button.defaultColor = m_MaxedColour;
                    }
                }
            }
            else
            {
                if (m_TraitFrame != null)
                {
                    UIButton button = m_TraitFrame.GetComponent<UIButton>();
                    if (button != null)
                    {
                        button.defaultColor = m_ActiveColour;
                    }
                }
            }

            if (m_ParentBar != null)
            {
                m_ParentBar.color = m_ActiveColour;
            }
        }
        else
        {
            m_TraitFrame.GetComponent<UIButton>().defaultColor = m_LockedColour;
            if(m_ParentBar != null)
            {
                m_ParentBar.color = m_LockedColour;
            }
        }

        // Calling the handler directly sets the icon colour, and it also sets m_TraitsChanged, so
        // binding alone marks traits as changed.
        OnLevelChanged(m_CurrentTrait.Level, m_CurrentTrait.TraitID);
        m_TraitImage.spriteName = m_CurrentTrait.m_TraitSpriteID;
    }

    public void OnLevelChanged(int a_Level, TraitID a_Trait)
    {
        // The maxed colour overrides the lock state.
        if(a_Level == m_CurrentTrait.MaxLevel)
        {
            m_TraitFrame.GetComponent<UIButton>().defaultColor = m_MaxedColour;
            m_TraitImage.color = m_MaxedColour;
        }
        else
        {
            m_TraitFrame.GetComponent<UIButton>().defaultColor = m_CurrentTrait.IsUnlocked ? m_ActiveColour : m_LockedColour;
            // The icon colour comes from the node's stored level, not from the argument.
            if (m_CurrentTrait.Level > 0)
            {
                m_TraitImage.color = m_ActiveColour;
            }
            else
            {
                m_TraitImage.color = m_LockedColour;
            }
        }

        m_TraitLevel.text = string.Format("{0}/{1}", m_CurrentTrait.Level, m_CurrentTrait.MaxLevel);
        // Requires the CommanderUIManager instance and its data manager to exist.
        MonoBehaviourSingleton<CommanderUIManager>.Instance.m_CommanderDataManager.m_TraitsChanged = true;
    }

    public void OnUnlockChanged(bool a_Unlocked, TraitID a_Trait)
    {
        if(a_Unlocked)
        {
            m_TraitFrame.GetComponent<UIButton>().defaultColor = m_ActiveColour;
            if (m_ParentBar != null)
            {
                m_ParentBar.color = m_ActiveColour;
            }
        }
        else
        {
            m_TraitFrame.GetComponent<UIButton>().defaultColor = m_LockedColour;
            if(m_ParentBar != null)
            {
                m_ParentBar.color = m_LockedColour;
            }
        }
    }

    public void OnClick_Trait()
    {
        // The result is ignored; colours and level text update through the node's events.
        MonoBehaviourSingleton<CommanderUIManager>.Instance.m_CommanderDataManager.Commander.LevelUpTrait(m_Branch, m_Depth, 1);
        OnMouseOver(); // refresh the info text
    }

    public void OnMouseOver()
    {
        // Uses the node's current level, so after a click the text reflects the new level.
        m_TraitInfo.text = CommanderInfoHelper.GetTraitDescription(m_CurrentTrait.TraitID, m_CurrentTrait.Level, true);
        m_TraitTitle.text = CommanderInfoHelper.GetTraitCleanName(m_CurrentTrait.TraitID);
    }
}
