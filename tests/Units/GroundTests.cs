using UnityEngine;
using Xunit;

/// <summary>What lies under a tower raised on MP_1: a shield glyph.</summary>
public class GroundTests
{
	/// <summary>Where player 1's builder shot raises a trebuchet.</summary>
	static readonly Vector3 SITE = MatchScene.SPAWNS[0] + new Vector3(8f, 0f, 10f);

	/// <summary>A flat 6 by 6 plate on the field layer at the site, inactive for the caller to add its part.</summary>
	static GameObject Plate(string a_Name)
	{
		GameObject l_Object = new GameObject(a_Name);
		l_Object.SetActive(false);
		l_Object.layer = MatchResources.FIELD_LAYER;
		l_Object.transform.position = SITE;
		l_Object.AddComponent<BoxCollider>().size = new Vector3(6f, 0.2f, 6f);
		return l_Object;
	}

	/// <summary>Player 1 raises a trebuchet on the site with the build menu's keys; returns it once landed.</summary>
	static TowerNode_Building Raise(GameManager a_Game)
	{
		Player l_Player = a_Game.m_PlayerList[0];
		Assert.True(MatchKeys.FireAt(l_Player, 1, SITE));
		Assert.True(EngineHost.RunUntil(() => l_Player.m_Towers.Count == 2, 600));
		Assert.True(MatchScene.RunToTurn(a_Game, 2));
		return l_Player.m_Towers[1];
	}

	[Fact]
	public void TowerOnAShieldGlyphLightsItAndShrugsOffHalfAPointPerHit()
	{
		GameManager l_Game = MatchScene.Start(true);
		GameObject l_Object = Plate("Glyph");
		Glyph l_Glyph = l_Object.AddComponent<Glyph>();
		l_Glyph.m_Glyph = Glyph.GlyphType.Shield;
		l_Glyph.m_PlaneOn = new GameObject("On");
		l_Glyph.m_PointLight = new GameObject("Light").AddComponent<Light>();
		l_Object.SetActive(true);
		bool l_LitBefore = l_Glyph.m_PlaneOn.activeSelf;

		TowerNode_Building l_Tower = Raise(l_Game);
		TowerNode_Building l_Outside = l_Game.m_PlayerList[0].m_Towers[0];
		l_Tower.m_HitPoints.ApplyDamage(1, 2f);
		l_Outside.m_HitPoints.ApplyDamage(1, 2f);
		l_Tower.m_HitPoints.ApplyDamage(1, 0.3f);

		Assert.False(l_LitBefore);
		Assert.True(l_Glyph.m_PlaneOn.activeSelf);
		Assert.Equal(MatchPrefabs.HITPOINTS - 1.5f, l_Tower.m_HitPoints.m_CurrentHP, 4);
		Assert.Equal(MatchPrefabs.HITPOINTS - 2f, l_Outside.m_HitPoints.m_CurrentHP, 4);
	}
}
