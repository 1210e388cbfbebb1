using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Per-player resources shown on the HUD frames, and the end-of-match ranking.</summary>
public class PlayerResourceTests
{
	/// <summary>A frame manager whose frame prefab holds a name label, two small avatars and the gold and gem icons.</summary>
	private static PlayerFrameManager CreateFrames()
	{
		GameObject l_Prefab = EngineHost.CreatePrefab("PlayerFrame");
		GameObject l_Name = new GameObject("Name");
		GameObject l_Avatar = new GameObject("Avatar");
		GameObject l_Gold = new GameObject("Gold");
		GameObject l_Gems = new GameObject("Gems");
		GameObject l_Small1 = new GameObject("Small1");
		GameObject l_Small2 = new GameObject("Small2");
		foreach (GameObject l_Child in new[] { l_Name, l_Avatar, l_Gold, l_Gems, l_Small1, l_Small2 })
		{
			l_Child.transform.parent = l_Prefab.transform;
		}
		PlayerFrame l_Frame = l_Prefab.AddComponent<PlayerFrame>();
		l_Frame.m_PlayerName = l_Name.AddComponent<UILabel>();
		l_Frame.m_PlayerAvatar = l_Avatar.AddComponent<UITexture>();
		l_Frame.m_GoldUI = l_Gold;
		l_Frame.m_GemUI = l_Gems;
		l_Frame.m_SmallAvatars = new[] { l_Small1.AddComponent<UITexture>(), l_Small2.AddComponent<UITexture>() };

		PlayerFrameManager l_Manager = new GameObject("PlayerFrames").AddComponent<PlayerFrameManager>();
		l_Manager.m_PlayerFrame_Prefab = l_Prefab;
		return l_Manager;
	}

	[Fact]
	public void GoldAndGemsShowOnThePlayersFrame()
	{
		EngineHost.Reset();
		PlayerFrameManager l_Frames = CreateFrames();
		Player l_Player = new GameObject("Player").AddComponent<Player>();
		l_Player.m_PlayerName = "Ann";
		l_Player.m_PlayerColor = 2;
		l_Frames.SetupFrames(new List<Player> { l_Player });
		PlayerFrame l_Frame = l_Frames.GetComponentInChildren<PlayerFrame>(true);

		Assert.Equal("Ann", l_Frame.m_PlayerName.text);
		Assert.True(l_Frame.m_SmallAvatars[1].gameObject.activeSelf);
		Assert.False(l_Frame.m_SmallAvatars[0].gameObject.activeSelf);
		Assert.False(l_Frame.m_GoldUI.activeSelf);

		l_Player.AddGold(2);
		l_Player.AddGems(1);
		Assert.True(l_Frame.m_GoldUI.activeSelf);
		Assert.True(l_Frame.m_GemUI.activeSelf);

		l_Player.RemoveGold(1);
		l_Player.RemoveGems(1);
		Assert.Equal(1, l_Player.m_GoldCount);
		Assert.Equal(0, l_Player.m_GemCount);
		Assert.True(l_Frame.m_GoldUI.activeSelf);
		Assert.False(l_Frame.m_GemUI.activeSelf);
	}

	[Fact]
	public void RankingPutsSurvivorsFirstThenWhoeverLastedLongestThenTheMoreAccurate()
	{
		EngineHost.Reset();
		PlayerStats l_Survivor = new PlayerStats(null);
		PlayerStats l_EarlyOut = new PlayerStats(null);
		PlayerStats l_LateOutWild = new PlayerStats(null);
		PlayerStats l_LateOutSharp = new PlayerStats(null);
		l_EarlyOut.SetWasDefeated(true);
		l_EarlyOut.SetTimePlayed(30f);
		foreach (PlayerStats l_Late in new[] { l_LateOutWild, l_LateOutSharp })
		{
			l_Late.SetWasDefeated(true);
			l_Late.SetTimePlayed(90f);
			l_Late.Shot(TowerType.eHuman_Building_Trebuchet, true);
		}
		l_LateOutWild.Shot(TowerType.eHuman_Building_Trebuchet, false);
		List<PlayerStats> l_Stats = new List<PlayerStats> { l_EarlyOut, l_LateOutWild, l_Survivor, l_LateOutSharp };

		l_Stats.Sort();

		Assert.Equal(new[] { l_Survivor, l_LateOutSharp, l_LateOutWild, l_EarlyOut }, l_Stats);
	}
}
