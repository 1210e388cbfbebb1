using UnityEngine;
using Xunit;

/// <summary>The floating tower plate: health and energy blocks, stun cooldown, global display mode.</summary>
public class PlateTests
{
	[Fact]
	public void PlateShowsHealthEnergyStunAndFollowsTheDisplayMode()
	{
		GameDMatch.Make(true);
		GameObject l_Block = EngineHost.CreatePrefab("HealthBlock");
		l_Block.AddComponent<UIWidget>();
		new GameObject("Fill").AddComponent<UIWidget>().transform.parent = l_Block.transform;
		GameObject l_Tower = new GameObject("Tower");
		l_Tower.SetActive(false);
		l_Tower.AddComponent<TowerNode_Building>().m_TowerName = "Ballista";
		TowerInfoPlate2D.m_PlateDisplayType = TowerInfoPlate2D.PlateDisplayType.NORMAL;
		TowerInfoPlate2D l_Plate = GameDKit.Make<TowerInfoPlate2D>("Plate");
		l_Plate.m_NamePlate = GameDKit.Make<UILabel>("Name");
		l_Plate.m_NamePlate.transform.parent = l_Plate.transform;
		l_Plate.m_HealthBlocksParent = GameDKit.Make<UIGrid>("Blocks");
		l_Plate.m_HealthBlockPrefab = l_Block;
		l_Plate.m_CooldownParent = new GameObject("Cooldown");
		l_Plate.m_CooldownLabel = GameDKit.Make<UILabel>("CooldownLabel");
		l_Plate.PlateTarget = l_Tower.transform;

		l_Plate.InfoInitialize(1.5f, Vector3.zero, 2);
		l_Plate.UpdateHealthBars(0.4f, 1);
		bool[] l_Lit = new bool[7];
		for (int i = 0; i < 7; i++)
		{
			l_Lit[i] = l_Plate.m_HealthBlocksParent.transform.GetChild(i).GetChild(0).gameObject.activeSelf;
		}
		l_Plate.OnStunStateChanged(true, 2.2f);
		string l_Cooldown = l_Plate.m_CooldownLabel.text;
		float l_StunnedAlpha = l_Plate.m_NamePlate.color.a;
		l_Plate.OnStunStateChanged(false, 0f);

		Assert.Equal("Ballista", l_Plate.EnglishTowerName);
		Assert.Equal(7, l_Plate.m_HealthBlocksParent.transform.childCount);
		Assert.Equal(new[] { true, true, false, false, false, true, false }, l_Lit);
		Assert.Equal("3 turn(s)", l_Cooldown);
		Assert.Equal(0.4f, l_StunnedAlpha, 3);
		Assert.Equal(1f, l_Plate.m_NamePlate.color.a);
		Assert.False(l_Plate.m_CooldownParent.activeSelf);

		TowerInfoPlate2D.OnPlateDisplayTypeChanged(TowerInfoPlate2D.PlateDisplayType.HALFWAY);
		Assert.False(l_Plate.m_NamePlate.gameObject.activeSelf);
		Assert.Equal(new Vector3(0.7f, 0.5f, 0.7f), l_Plate.transform.localScale);
		TowerInfoPlate2D.OnPlateDisplayTypeChanged(TowerInfoPlate2D.PlateDisplayType.HIDDEN);
		Assert.False(l_Plate.gameObject.activeSelf);
		TowerInfoPlate2D.OnPlateDisplayTypeChanged(TowerInfoPlate2D.PlateDisplayType.NORMAL);
		Assert.True(l_Plate.gameObject.activeSelf && l_Plate.m_NamePlate.gameObject.activeSelf);
		Assert.Equal(Vector3.one, l_Plate.transform.localScale);
		TowerInfoPlate2D.OnPlateDisplayTypeChanged = null;
	}
}
