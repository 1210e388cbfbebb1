/*
 * Switches the menu between the commander selection window and the trait window, and shows the 3D
 * models for the chosen commander. SelectCommander updates the models, pushes the choice into
 * CommanderDataUI, then shows the trait window. OnClick_ChangeCommander reverses that and hides
 * the current model. m_CurrentMenuModel must be assigned beforehand, since both paths deactivate
 * it without a null check.
 */
using UnityEngine;

public class CommanderUIManager : MonoBehaviourSingleton<CommanderUIManager>
{
    public GameObject m_CommanderSelectionWindow;

    public GameObject m_TraitWindow;

    public CommanderDataUI m_CommanderDataManager;

    public CommanderMenuModel[] m_MenuModels;

    public CommanderMenuModel m_CurrentMenuModel;

    public GameObject[] m_HideWhenSelectingCommander;

    [SerializeField]
    private GameObject m_HumanDragon;

    [SerializeField]
    private GameObject m_LizardDragon;

    public bool IsCommanderMenuVisible()
    {
        return m_CommanderSelectionWindow.activeSelf;
    }

    public void ShowCommanderMenu()
    {
        m_CommanderSelectionWindow.gameObject.SetActive(true);
    }

    public void UpdateCommanderModel(CommanderCharacter a_Commander)
    {
        // Both dragons must be set. Human knight and human peon show the human dragon; every other
        // commander shows the lizard dragon.
        if(m_LizardDragon != null && m_HumanDragon != null)
        {
            bool shouldShowHumanDragon = a_Commander == CommanderCharacter.HUMAN_KNIGHT || a_Commander == CommanderCharacter.HUMAN_PEON;
            m_LizardDragon.SetActive(!shouldShowHumanDragon);
            m_HumanDragon.SetActive(shouldShowHumanDragon);
        }

        if(MonoBehaviourSingleton<VR_CommanderController>.Instance != null)
        {
            MonoBehaviourSingleton<VR_CommanderController>.Instance.CheckCommander(a_Commander);
        }

        // There is no break, so each matching entry is activated in turn and the last one stays
        // current. With no match the current model is left as it was, possibly hidden.
        for (int i = 0; i < m_MenuModels.Length; i++)
        {
            if (m_MenuModels[i].m_CommanderIdentity == a_Commander)
            {
                m_CurrentMenuModel.gameObject.SetActive(false);
                m_CurrentMenuModel = m_MenuModels[i];
                m_CurrentMenuModel.gameObject.SetActive(true);
            }
        }
    }

    public void SelectCommander(CommanderCharacter a_Commander)
    {
        UpdateCommanderModel(a_Commander);
        CommanderDataUI.SelectCommander(a_Commander);
        HideCommanderUI();
    }

    public void HideCommanderUI()
    {
        m_CommanderSelectionWindow.SetActive(false);
        m_TraitWindow.SetActive(true);

        // Null entries are skipped, so destroyed objects in the array are tolerated.
        foreach (GameObject gameObject in m_HideWhenSelectingCommander)
        {
            if (gameObject != null)
            {
                gameObject.SetActive(true);
            }
        }
    }

    public void OnClick_ChangeCommander()
    {
        m_TraitWindow.SetActive(false);
        // The model stays hidden until UpdateCommanderModel activates one on the next selection.
        m_CurrentMenuModel.gameObject.SetActive(false);

        m_CommanderSelectionWindow.SetActive(true);

        foreach (GameObject gameObject in m_HideWhenSelectingCommander)
        {
            if (gameObject != null)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
