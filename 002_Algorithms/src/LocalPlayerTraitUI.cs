/*
 * Fills a commander info panel with the title label and, for the primary, secondary and minor
 * traits, a sprite and a description text. Each description comes from
 * CommanderInfoHelper.GetTraitDescription using the trait's ID and level, always with false as the
 * last argument.
 */
using UnityEngine;

public class LocalPlayerTraitUI : MonoBehaviour
{
    [SerializeField]
    private UILabel m_CommanderTitle;
    [SerializeField]
    private UISprite m_PrimaryTrait;
    [SerializeField]
    private UILabel m_PrimaryTraitDescription;
    [SerializeField]
    private UISprite m_SecondaryTrait;
    [SerializeField]
    private UILabel m_SecondaryTraitDescription;
    [SerializeField]
    private UISprite m_MinorTrait;
    [SerializeField]
    private UILabel m_MinorTraitDescription;

    public UILabel CommanderTitle { get { return m_CommanderTitle; } }

    /// <summary>
    /// All three trait arguments are read directly for their sprite ID, trait ID and level, so each
    /// must be non-null.
    /// </summary>
    public void SetupTraitDescriptions(TraitData a_Primary, TraitData a_Secondary, TraitData a_Minor, string a_CommanderTitle)
    {
        m_CommanderTitle.text = a_CommanderTitle;
        m_PrimaryTrait.spriteName = a_Primary.m_TraitSpriteID;
        m_PrimaryTraitDescription.text = CommanderInfoHelper.GetTraitDescription(a_Primary.TraitID, a_Primary.Level, false);
        m_SecondaryTrait.spriteName = a_Secondary.m_TraitSpriteID;
        m_SecondaryTraitDescription.text = CommanderInfoHelper.GetTraitDescription(a_Secondary.TraitID, a_Secondary.Level, false);
        m_MinorTrait.spriteName = a_Minor.m_TraitSpriteID;
        m_MinorTraitDescription.text = CommanderInfoHelper.GetTraitDescription(a_Minor.TraitID, a_Minor.Level, false);
    }
}
