using UnityEngine;

/// <summary>A player's keys in a match on the start's map: taps, holds, and a shot chosen, aimed and fired through the build menu.</summary>
internal static class MatchKeys
{
	/// <summary>The keys that point the build menu at its icon i (up, then clockwise).</summary>
	static readonly KeyCode[][] s_Icons =
	{
		new[] { KeyCode.W }, new[] { KeyCode.W, KeyCode.D }, new[] { KeyCode.D }, new[] { KeyCode.S, KeyCode.D },
		new[] { KeyCode.S }, new[] { KeyCode.S, KeyCode.A }, new[] { KeyCode.A }, new[] { KeyCode.W, KeyCode.A },
	};

	/// <summary>Holds a key for one frame, then releases it.</summary>
	internal static void Tap(KeyCode a_Key)
	{
		InputDevice.SetKey(a_Key, true);
		EngineHost.RunFrame();
		InputDevice.SetKey(a_Key, false);
		EngineHost.RunFrame();
	}

	/// <summary>The build menu of the current player's screen.</summary>
	internal static BuildMenu Menu()
	{
		return ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_BuildMenu;
	}

	/// <summary>Once the camera rests on a_Tower, opens the build menu on it (K).</summary>
	internal static void Open(TowerNode_Building a_Tower)
	{
		CameraControl l_Camera = ScreenManager.m_Instance.m_Screens[0].m_LocalCamera;
		EngineHost.RunUntil(() => !l_Camera.m_Tracking && l_Camera.m_CurrentlyHighlightedNode == a_Tower.m_TowerNodeFlinger, 600);
		EngineHost.RunFrames(30);
		Tap(KeyCode.K);
	}

	/// <summary>
	/// Once the camera rests on a_Tower, opens the build menu on it (K), points at icon a_Icon and takes it (Space);
	/// true when aiming began.
	/// </summary>
	internal static bool Choose(TowerNode_Building a_Tower, int a_Icon)
	{
		Open(a_Tower);
		Point(a_Icon);
		Tap(KeyCode.Space);
		return Menu().m_isAiming;
	}

	/// <summary>Points the open build menu at its icon a_Icon.</summary>
	internal static void Point(int a_Icon)
	{
		foreach (KeyCode l_Key in s_Icons[a_Icon])
		{
			InputDevice.SetKey(l_Key, true);
		}
		EngineHost.RunFrame();
		InputDevice.Clear();
		EngineHost.RunFrame();
	}

	/// <summary>
	/// Chooses icon a_Icon on the player's keep, steers the aim with A/D and the power with W/S towards a_Target
	/// (angle from +z towards +x, power as the share of the keep's reach), and fires with Space.
	/// </summary>
	internal static bool FireAt(Player a_Player, int a_Icon, Vector3 a_Target)
	{
		if (!Choose(a_Player.m_Towers[0], a_Icon))
		{
			return false;
		}
		EngineHost.RunFrames(20);
		Vector3 l_Offset = a_Target - a_Player.m_Towers[0].transform.position;
		float l_Angle = Mathf.Atan2(l_Offset.x, l_Offset.z) * Mathf.Rad2Deg;
		float l_Power = l_Offset.magnitude / MatchPrefabs.RANGE;
		PowerBar l_Bar = Menu().m_PowerBar;
		for (int i = 0; i < 600; i++)
		{
			float l_Turn = Mathf.Repeat(l_Angle - l_Bar.m_Angle + 180f, 360f) - 180f;
			float l_More = l_Power - l_Bar.m_Power;
			if (Mathf.Abs(l_Turn) < 1f && Mathf.Abs(l_More) < 0.02f)
			{
				break;
			}
			InputDevice.Clear();
			InputDevice.SetKey(l_Turn > 0f ? KeyCode.A : KeyCode.D, Mathf.Abs(l_Turn) >= 1f);
			InputDevice.SetKey(l_More > 0f ? KeyCode.S : KeyCode.W, Mathf.Abs(l_More) >= 0.02f);
			EngineHost.RunFrame();
		}
		InputDevice.Clear();
		EngineHost.RunFrame();
		Tap(KeyCode.Space);
		return !Menu().m_isAiming;
	}

	/// <summary>The build menu icon of a player's keep that offers the builder shot for a_Type.</summary>
	internal static int Icon(Player a_Player, TowerType a_Type)
	{
		return System.Array.FindIndex(a_Player.m_Towers[0].m_TowerNodeFlinger.m_ThingsToFling, a_Shot => a_Shot.m_BuilderEffect != null && a_Shot.m_BuilderEffect.m_TowerToBuildPrefab.m_eTechType == a_Type);
	}

	/// <summary>Ends the current player's turn with their keep's shot (icon 0) at a_Target, and runs to the next player's turn.</summary>
	internal static bool EndTurn(GameManager a_Manager, Vector3 a_Target)
	{
		int l_Turn = a_Manager.m_Turn;
		return FireAt(a_Manager.m_PlayerList[l_Turn - 1], 0, a_Target) && MatchScene.RunToTurn(a_Manager, 3 - l_Turn);
	}
}
