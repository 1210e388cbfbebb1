// The match HUD parts beside the screens that MatchScenes builds: the plates over towers (name and hit point blocks,
// scores), each screen's pips and the build menu's tooltip, the book's GUI camera.
using UnityEngine;

/// <summary>
/// Completes what MP_1's player screens and HUD hold (each screen and the split-screen prefab).
/// </summary>
public static class MatchHud
{
	/// <summary>
	/// The screen manager's plate prefabs; each player screen's pips and tooltip (and its screen prefab's); the book
	/// hides the first screen's GUI camera.
	/// </summary>
	public static void Build()
	{
		ScreenManager l_Screens = Object.FindObjectOfType<ScreenManager>();
		l_Screens.m_TowerPlatePrefab = Scenes.Prefab("TowerPlate", TowerPlate);
		l_Screens.m_ScorePlatePrefab = Scenes.Prefab("ScorePlate", ScorePlate);
		BasePip[] l_Pips = { Pip(PipType.TOWER, true, 0f), Pip(PipType.DAMAGE, false, 3f), Pip(PipType.ALERT, true, 0f) };
		foreach (PlayerUIManager l_Screen in l_Screens.m_Screens)
		{
			Screen(l_Screen, l_Pips);
		}
		// The screen prefab is built once (Scenes.Prefab): the load that builds it completes it.
		PlayerUIManager l_Prefab = l_Screens.m_PlayerScreen_Prefab.GetComponent<PlayerUIManager>();
		if (l_Prefab.m_GUIScreen.m_BuildMenu.m_Tooltip == null)
		{
			Screen(l_Prefab, l_Pips);
		}
		BookManager.Instance.m_GUIToHide = l_Screens.m_Screens[0].m_GUIScreen.m_GUICamera;
	}

	/// <summary>One screen's pips (over the whole view) and the build menu's tooltip with its launcher's shots.</summary>
	static void Screen(PlayerUIManager a_Screen, BasePip[] a_Pips)
	{
		PipManager l_Pips = a_Screen.m_GUIScreen.m_PipManager;
		l_Pips.gameObject.AddComponent<UIWidget>();
		Scenes.Set(l_Pips, "m_PipPrefabs", a_Pips);
		BuildMenu l_Menu = a_Screen.m_GUIScreen.m_BuildMenu;
		l_Menu.m_Tooltip = Scenes.Fill(Scenes.Child(l_Menu.gameObject, "Tooltip").AddComponent<BuildMenuTooltipManager>());
		l_Menu.m_Tooltip.m_ChildProjectiles = Scenes.Child(l_Menu.m_Tooltip.gameObject, "Shots").AddComponent<BuildMenuChildProjectileManager>();
		l_Menu.m_Tooltip.m_ChildProjectiles.m_ProjectileList = new ProjectileIcon[2];
		for (int i = 0; i < 2; i++)
		{
			l_Menu.m_Tooltip.m_ChildProjectiles.m_ProjectileList[i] = Scenes.Fill(Scenes.Child(l_Menu.m_Tooltip.m_ChildProjectiles.gameObject, "Shot" + i).AddComponent<ProjectileIcon>());
		}
		l_Menu.m_Tooltip.gameObject.SetActive(false);
	}

	/// <summary>The tower plate prefab: name, the grid of hit point blocks (a block holds its lit fill), stun cooldown and barracks units.</summary>
	static GameObject TowerPlate()
	{
		GameObject l_Prefab = EngineHost.CreatePrefab("TowerPlate");
		l_Prefab.AddComponent<UIWidget>();
		TowerInfoPlate2D l_Plate = l_Prefab.AddComponent<TowerInfoPlate2D>();
		l_Plate.m_NamePlate = Scenes.Child(l_Prefab, "Name").AddComponent<UILabel>();
		l_Plate.m_DisabledSprite = Scenes.Child(l_Prefab, "Disabled").AddComponent<UISprite>();
		l_Plate.m_HealthBlocksParent = Scenes.Child(l_Prefab, "Blocks").AddComponent<UIGrid>();
		l_Plate.m_HealthBlockPrefab = EngineHost.CreatePrefab("HealthBlock");
		l_Plate.m_HealthBlockPrefab.AddComponent<UIWidget>();
		Scenes.Child(l_Plate.m_HealthBlockPrefab, "Fill").AddComponent<UIWidget>();
		l_Plate.m_CooldownParent = Scenes.Child(l_Prefab, "Cooldown");
		l_Plate.m_CooldownParent.SetActive(false);
		l_Plate.m_CooldownLabel = Scenes.Child(l_Plate.m_CooldownParent, "Label").AddComponent<UILabel>();
		l_Plate.m_UnitsParent = Scenes.Child(l_Prefab, "Units");
		l_Plate.m_UnitsParent.SetActive(false);
		l_Plate.m_UnitsLabel = Scenes.Child(l_Plate.m_UnitsParent, "Label").AddComponent<UILabel>();
		return l_Prefab;
	}

	/// <summary>The score plate prefab: a label that rises and fades over a destroyed tower.</summary>
	static ScoreInfoPlate2D ScorePlate()
	{
		GameObject l_Prefab = EngineHost.CreatePrefab("ScorePlate");
		l_Prefab.AddComponent<UIWidget>();
		ScoreInfoPlate2D l_Plate = l_Prefab.AddComponent<ScoreInfoPlate2D>();
		Scenes.Set(l_Plate, "m_ScoreLabel", Scenes.Child(l_Prefab, "Score").AddComponent<UILabel>());
		Scenes.Set(l_Plate, "m_OffsetDirection", Vector3.up);
		Scenes.Set(l_Plate, "m_OffsetRate", 1f);
		Scenes.Set(l_Plate, "m_FadeRate", 0.5f);
		return l_Plate;
	}

	/// <summary>A pip prefab of a_Type: its widget and glow; hidden while its target is in view, or gone after a_Life seconds when above 0.</summary>
	static BasePip Pip(PipType a_Type, bool a_HideWhenVisible, float a_Life)
	{
		return Scenes.Prefab(a_Type + "Pip", () => NewPip(a_Type, a_HideWhenVisible, a_Life));
	}

	/// <summary>A new pip prefab of a_Type (Pip).</summary>
	static BasePip NewPip(PipType a_Type, bool a_HideWhenVisible, float a_Life)
	{
		GameObject l_Prefab = EngineHost.CreatePrefab(a_Type + "Pip");
		BasePip l_Pip = l_Prefab.AddComponent<BasePip>();
		l_Pip.m_HideWhenTargetVisible = a_HideWhenVisible;
		l_Pip.m_DestroyAfterTime = a_Life;
		Scenes.Set(l_Pip, "m_Type", a_Type);
		Scenes.Set(l_Pip, "m_Self", l_Prefab.AddComponent<UIWidget>());
		Scenes.Set(l_Pip, "m_CurrentParticle", Scenes.Child(l_Prefab, "Glow").AddComponent<ParticleSystem>());
		return l_Pip;
	}
}
