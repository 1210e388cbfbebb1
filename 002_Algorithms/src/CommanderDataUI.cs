/*
 * Keeps a static table of the four commanders' data and shows the selected commander's title, role
 * text, stats, level, experience and traits in the menu labels. Start seeds the table with blank
 * commanders. AllocateCommanderDat later replaces entries with supplied data and re-applies the
 * current selection. The Commander setter moves listeners from the old commander to the new one
 * and redraws everything. The chosen commander is saved under a player-prefs key, except while
 * restoring or re-applying, when a static flag blocks the write. Trait edits reach the labels
 * through OnTraitsChanged, and ToggleTraitSync sends the serialized tree to the server only after
 * a TraitUI has flagged a change.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommanderDataUI : MonoBehaviourSingleton<CommanderDataUI>
{
    /// <summary>
    /// Static, so it outlives any one instance; AllocateCommanderDat reads it to know which
    /// commander to reselect after new data arrives.
    /// </summary>
    public static CommanderData m_CurrentCommander;

    /// <summary>
    /// Start fills keys 0 to 3; GetCommanderData and SelectCommander index it directly, so a key
    /// that was never filled throws KeyNotFoundException.
    /// </summary>
    private static Dictionary<CommanderCharacter, CommanderData> m_CommanderList = new Dictionary<CommanderCharacter, CommanderData>();

    [SerializeField]
    private TraitManager m_TraitUIManager;

    [SerializeField]
    private UILabel m_CommanderTitle;

    [SerializeField]
    private UILabel m_CommanderDescription;

    [SerializeField]
    private UILabel m_RaceLabel;

    [SerializeField]
    private UILabel m_WinLossLabel;

    [SerializeField]
    private UILabel m_TowersDestroyedLabel;

    [SerializeField]
    private UILabel m_UnitsKilledLabel;

    [SerializeField]
    private UILabel m_TowersBuiltLabel;

    [SerializeField]
    private UILabel m_LevelLabel;

    [SerializeField]
    private UIProgressBar m_ExperienceBar;

    /// <summary>
    /// Set by TraitUI.OnLevelChanged on every level refresh, including the one during
    /// TraitUI.Initialize, and cleared by ToggleTraitSync after sending.
    /// </summary>
    public bool m_TraitsChanged;

    /// <summary>
    /// While true, the setter below skips the write, so restoring a saved or reloaded selection
    /// does not rewrite the same key.
    /// </summary>
    private static bool m_IgnoreSavingCommanderCharacterSelection = false;
    public static CommanderCharacter SavedCommanderCharacterSelection
    {
        get
        {
            // With no saved key this yields the CommanderCharacter value numbered 0.
            int defaultCharacterValue = 0;
            return (CommanderCharacter)LocalPlayerPrefs.GetInt("SavedCommander", defaultCharacterValue);
        }

        set
        {
            if (!m_IgnoreSavingCommanderCharacterSelection)
            {
                LocalPlayerPrefs.SetInt("SavedCommander", (int)value);
                LocalPlayerPrefs.Save();
            }
        }
    }

    public CommanderData Commander
    {
        get
        {
            return m_CurrentCommander;
        }
        set
        {
            // stop listning to the trait events.
            if (m_CurrentCommander != null)
            {
                // Assigning null clears the whole delegate, so the previous commander stops
                // calling into this UI before the reference is replaced.
                m_CurrentCommander.OnTraitPointsChanged = null;
                m_CurrentCommander.TraitList.DeactivateEventListeners();
            }

            m_CurrentCommander = value;
            if(m_CurrentCommander != null)
            {
				SavedCommanderCharacterSelection = m_CurrentCommander.CommanderID;
                m_CommanderTitle.text = CommanderInfoHelper.GetTitle(m_CurrentCommander.CommanderID, m_CurrentCommander.TraitList.GetFocusType());
                m_CommanderDescription.text = CommanderInfoHelper.GetCharRoleDescription(m_CurrentCommander.CommanderID, m_CurrentCommander.TraitList.GetFocusType());

                // The handler is attached first so later point changes refresh the UI; the direct
                // call then fills the title and point count right away.
                m_CurrentCommander.OnTraitPointsChanged = OnTraitsChanged;
                OnTraitsChanged(m_CurrentCommander.FreeTraitPoints);

                // Rebinds every TraitUI slot to the new commander's nodes, replacing the callbacks
                // they held for the old one.
                m_TraitUIManager.Initialize(m_CurrentCommander.TraitList);
                m_RaceLabel.text = m_CurrentCommander.Race.ToString();
                m_WinLossLabel.text = string.Format("KO's: {0} / Defeats: {1}", m_CurrentCommander.Wins, m_CurrentCommander.Losses);
                m_TowersDestroyedLabel.text = string.Format("Towers Destroyed: {0}", m_CurrentCommander.TowersDestroyed);
                m_UnitsKilledLabel.text = string.Format("Units Killed: {0}", m_CurrentCommander.UnitsKilled);
                m_TowersBuiltLabel.text = string.Format("Towers Built: {0}", m_CurrentCommander.TowersBuilt);
                // Level is zero-based: stored level 0 shows as "Level - 1".
                m_LevelLabel.text = string.Format("Level - {0}", m_CurrentCommander.Level + 1);

                // The bar shows progress within the current level rather than total experience.
                m_ExperienceBar.value = ExperienceTable.GetPercentageOfLevel(m_CurrentCommander.Level, m_CurrentCommander.Experience);
            }
        }
    }

    public void OnClick_ResetTraits()
    {
        m_CurrentCommander.ResetTraits();
    }

    public CommanderData GetCommanderData(CommanderCharacter a_Character)
    {
        // Throws if the character has no entry.
        return m_CommanderList[a_Character];
    }

    /// <summary>
    /// The argument is not used; the point count is re-read from the commander. Title and
    /// description are recomputed because the focus type depends on the branch level sums, which
    /// change with trait levels.
    /// </summary>
    public void OnTraitsChanged(int a_FreePoints)
    {

        m_CommanderTitle.text = CommanderInfoHelper.GetTitle(m_CurrentCommander.CommanderID, m_CurrentCommander.TraitList.GetFocusType());
        m_CommanderDescription.text = CommanderInfoHelper.GetCharRoleDescription(m_CurrentCommander.CommanderID, m_CurrentCommander.TraitList.GetFocusType());

        m_TraitUIManager.OnTraitPointsChanged(m_CurrentCommander.FreeTraitPoints);
    }

    public void ToggleTraitSync()
    {
        // TraitManager.OnDisable calls this, so closing the trait panel sends the tree only when a
        // trait level was refreshed since the last send.
        if (m_TraitsChanged)
        {
            NetworkManager.m_Instance.SetTraitPoints(m_CurrentCommander.TraitList.SeralizeTree(), m_CurrentCommander.CommanderID);
            m_TraitsChanged = false;
        }
    }

    public static void SelectCommander(CommanderCharacter a_Commander)
    {
        // With no instance in the scene the selection is dropped without error.
        if (MonoBehaviourSingleton<CommanderDataUI>.Instance != null)
        {
            MonoBehaviourSingleton<CommanderDataUI>.Instance.Commander = m_CommanderList[a_Commander];
        }
    }

    public static void AllocateCommanderDat(List<CommanderData> a_Commanders)
    {
        // For each ID 0 to 3 the first list entry with that ID wins. IDs missing from the list
        // keep their previous data, and entries with other IDs are ignored.
        for (int commanderIndex = 0; commanderIndex < 4; commanderIndex++)
        {
            for (int commanderDataIndex = 0; commanderDataIndex < a_Commanders.Count; commanderDataIndex++)
            {
                if (commanderIndex == (int)a_Commanders[commanderDataIndex].CommanderID)
                {
                    m_CommanderList[(CommanderCharacter)commanderIndex] = a_Commanders[commanderDataIndex];
                    break;
                }
            }
        }

        // Reselects by ID so the UI binds to the freshly stored object; the setter also detaches
        // the old object's listeners. The flag keeps this from rewriting the saved selection.
        if (m_CurrentCommander != null)
        {
            m_IgnoreSavingCommanderCharacterSelection = true;
            SelectCommander(m_CurrentCommander.CommanderID);
            m_IgnoreSavingCommanderCharacterSelection = false;
        }
    }

    public void Start()
    {
        // Blank commanders with zeroed stats and the base trait tree, so selection works before
        // any data is allocated.
        for (int i = 0; i < 4; i++)
        {
            CommanderData commander = new CommanderData((CommanderCharacter)i, 0, 0, 0, 0, 0, 0, CommanderInfoHelper.GenerateBaseTraitTree((CommanderCharacter)i), CommanderInfoHelper.GetRace((CommanderCharacter)i));
            m_CommanderList[(CommanderCharacter)i] = commander;
        }

        // Paired with the removal in OnDestroy.
        MonoBehaviourSingletonPersistent<StorageManager>.Instance.OnStorageLoadedForUser += StorageManager_Instance_OnStorageLoadedForUser;
        RefreshCurrentCommanderCharacter();
    }

    void OnDestroy()
    {
        // The persistent singleton may already be gone during shutdown.
        if ((MonoBehaviourSingletonPersistent<StorageManager>.Instance != null))
        {
            MonoBehaviourSingletonPersistent<StorageManager>.Instance.OnStorageLoadedForUser -= StorageManager_Instance_OnStorageLoadedForUser;
        }
    }

    void RefreshCurrentCommanderCharacter()
    {
        // Blocks the save because the value being selected was just read from the same key; the 3D
        // model is updated to match.
        m_IgnoreSavingCommanderCharacterSelection = true;
        CommanderCharacter loadedCommanderChar = SavedCommanderCharacterSelection;
        SelectCommander(loadedCommanderChar);
        if (MonoBehaviourSingleton<CommanderUIManager>.Instance != null) { MonoBehaviourSingleton<CommanderUIManager>.Instance.UpdateCommanderModel(loadedCommanderChar); }
        m_IgnoreSavingCommanderCharacterSelection = false;
    }

    void StorageManager_Instance_OnStorageLoadedForUser(IConsoleUser a_ConsoleUser, bool a_Success, byte[] a_BytesLoaded)
    {
        RefreshCurrentCommanderCharacter();
    }

    public void Update()
    {
    }


    public void OnClick_AddExperience()
    {
        // Updates the local commander and redraws the level label and bar, then reports experience
        // to NetworkManager with its own amount.
        m_CurrentCommander.AddExperience(50);
        m_LevelLabel.text = string.Format("Level - {0}", m_CurrentCommander.Level + 1);
        m_ExperienceBar.value = ExperienceTable.GetPercentageOfLevel(m_CurrentCommander.Level, m_CurrentCommander.Experience);

        NetworkManager.HaxorsExperience(m_CurrentCommander.CommanderID, 250);
    }
}
