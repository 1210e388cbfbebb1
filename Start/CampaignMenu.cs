// The main menu's campaign page, as the menu level's scene file would hold it: the game's real components, built by code.
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The campaign page of scMainMenu, reached by MainMenuManager.m_CampaignNavigator: the CampaignEnabler with each race's
/// level buttons (cover, marker, title, collider) and, on each button, the PresetHelper that starts its mission against
/// the AI through the kept game manager.
/// </summary>
public static class CampaignMenu
{
	/// <summary>
	/// Builds the page under a_Parent with its root-page button and returns it; opening the page checks each race's saved progress.
	/// </summary>
	public static GameObject Build(MainMenuManager a_Manager, GameObject a_Parent, GameObject a_Root)
	{
		GameObject l_Page = Scenes.Section(a_Parent, a_Root, "Campaign", out a_Manager.m_CampaignNavigator);
		CampaignEnabler l_Enabler = l_Page.AddComponent<CampaignEnabler>();
		UIWidget l_Blocker = Scenes.Child(l_Page, "Blocker").AddComponent<UIWidget>();
		l_Blocker.gameObject.SetActive(false);
		Scenes.Set(l_Enabler, "m_HumanCampaignButtons", Buttons(l_Page, CampaignScenes.HUMAN_LEVELS, true, l_Blocker));
		Scenes.Set(l_Enabler, "m_LizardCampaignButtons", Buttons(l_Page, CampaignScenes.LIZARD_LEVELS, false, l_Blocker));
		a_Manager.m_CampaignNavigator.m_OnNavigate = new UnityEvent();
		a_Manager.m_CampaignNavigator.m_OnNavigate.AddListener(l_Enabler.CheckHumanCampaignProgress);
		a_Manager.m_CampaignNavigator.m_OnNavigate.AddListener(l_Enabler.CheckLizardCampaignProgress);
		return l_Page;
	}

	/// <summary>One race's level buttons, each named after its level.</summary>
	static CampaignEnablerHelper[] Buttons(GameObject a_Page, string[] a_Levels, bool a_Human, UIWidget a_Blocker)
	{
		CampaignEnablerHelper[] l_Buttons = new CampaignEnablerHelper[a_Levels.Length];
		for (int i = 0; i < a_Levels.Length; i++)
		{
			GameObject l_Button = Scenes.Child(a_Page, a_Levels[i]);
			l_Button.SetActive(false);
			PresetHelper l_Preset = l_Button.AddComponent<PresetHelper>();
			l_Preset.m_MapName = a_Levels[i];
			l_Preset.m_MissionName = CampaignScenes.MissionTag(a_Levels[i]);
			l_Preset.m_ePlayerRaceType = new Race.RaceType[] { a_Human ? Race.RaceType.Human : Race.RaceType.Lizardmen };
			l_Preset.m_eAIOpponentRaceType = new Race.RaceType[] { a_Human ? Race.RaceType.Lizardmen : Race.RaceType.Human };
			l_Preset.m_EnemyCommander = a_Human ? CommanderCharacter.LIZARD_KNIGHT : CommanderCharacter.HUMAN_KNIGHT;
			l_Preset.m_PlayAsHuman = a_Human;
			l_Preset.m_Splitscreen = false;
			l_Preset.m_refUIBlockerWidget = a_Blocker;
			l_Button.AddComponent<BoxCollider>();
			l_Button.AddComponent<UIWidget>();
			l_Button.AddComponent<UIButton>().onClick.Add(new EventDelegate(l_Preset, "StartGame"));
			CampaignEnablerHelper l_Helper = l_Button.AddComponent<CampaignEnablerHelper>();
			l_Helper.m_Cover = Scenes.Child(l_Button, "Cover");
			l_Helper.m_Marker = Scenes.Child(l_Button, "Marker");
			l_Helper.m_LevelTitleLabel = Scenes.Child(l_Button, "Title").AddComponent<UILabel>();
			l_Helper.m_LevelTitleLabel.text = l_Preset.m_MissionName;
			l_Button.SetActive(true);
			l_Buttons[i] = l_Helper;
		}
		return l_Buttons;
	}
}
