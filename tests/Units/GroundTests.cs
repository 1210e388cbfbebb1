using UnityEngine;
using Xunit;

/// <summary>Where towers stand: a keep placed on the ground at a spawn point; gold and gem fields, glyphs and capture zones under a landed tower.</summary>
public class GroundTests
{
	private const int FIELD_LAYER = 21;

	/// <summary>A splitscreen match with the players' HUD frames, a screen manager with no screens and a sound manager whose clips are unset (plays nothing).</summary>
	private static GameManager Match()
	{
		GameManager l_Game = GameDMatch.Make(false, GameConditions.GameModeType.Local_Splitscreen);
		GameObject l_Sound = new GameObject("Sound");
		l_Sound.SetActive(false);
		E3CrappySoundManager.instance = l_Sound.AddComponent<E3CrappySoundManager>();
		ScreenManager.m_Instance = l_Sound.AddComponent<ScreenManager>();
		GameObject l_Prefab = EngineHost.CreatePrefab("Frame");
		PlayerFrame l_Frame = l_Prefab.AddComponent<PlayerFrame>();
		l_Frame.m_PlayerName = l_Prefab.AddComponent<UILabel>();
		l_Frame.m_PlayerAvatar = l_Prefab.AddComponent<UITexture>();
		l_Frame.m_GoldUI = new GameObject("Gold");
		l_Frame.m_GemUI = new GameObject("Gems");
		PlayerFrameManager l_Frames = new GameObject("Frames").AddComponent<PlayerFrameManager>();
		l_Frames.m_PlayerFrame_Prefab = l_Prefab;
		l_Game.m_PlayerList[0].m_PlayerName = "P1";
		l_Game.m_PlayerList[1].m_PlayerName = "P2";
		l_Frames.SetupFrames(l_Game.m_PlayerList);
		return l_Game;
	}

	/// <summary>A resource field on the field layer at a place, 6 wide (its x scale, as the level sets it).</summary>
	private static ResourceFieldSpawner Field(Vector3 a_Position, bool a_Gems)
	{
		GameObject l_Object = new GameObject("Field");
		l_Object.SetActive(false);
		l_Object.layer = FIELD_LAYER;
		l_Object.transform.position = a_Position;
		l_Object.transform.localScale = new Vector3(6f, 1f, 6f);
		l_Object.AddComponent<BoxCollider>();
		l_Object.AddComponent<MeshRenderer>();
		ResourceFieldSpawner l_Field = l_Object.AddComponent<ResourceFieldSpawner>();
		l_Field.m_isGemField = a_Gems;
		l_Object.SetActive(true);
		return l_Field;
	}

	/// <summary>A tower that has just landed: its first Update runs the landing checks.</summary>
	private static TowerNode_Building Landed(GameManager a_Game, int a_PlayerID, Vector3 a_Position)
	{
		TowerNode_Building l_Tower = GameDMatch.Tower(a_Game, a_PlayerID, a_Position);
		l_Tower.m_SkipSafeLandingCheck = true;
		l_Tower.m_HitPoints.m_MaximumHP = 100f;
		GameDKit.Set(l_Tower, "m_Transform", l_Tower.transform);
		return l_Tower;
	}

	[Fact]
	public void MinesOnAFieldEarnTheirOwnerOneGoldOrGem()
	{
		GameManager l_Game = Match();
		ResourceFieldSpawner l_Gold = Field(new Vector3(0f, 0f, 0f), false);
		Field(new Vector3(20f, 0f, 0f), true);
		TowerNode_Building l_GoldMine = Landed(l_Game, 1, new Vector3(1f, 0.5f, 1f));
		l_GoldMine.m_canMineGold = true;
		TowerNode_Building l_GemMine = Landed(l_Game, 2, new Vector3(21f, 0.5f, 0f));
		l_GemMine.m_canMineGems = true;
		TowerNode_Building l_GoldOnGems = Landed(l_Game, 1, new Vector3(19f, 0.5f, -1f));
		l_GoldOnGems.m_canMineGold = true;
		TowerNode_Building l_OffField = Landed(l_Game, 2, new Vector3(10f, 0.5f, 0f));
		l_OffField.m_canMineGold = true;
		EngineHost.RunFrame();

		l_GoldMine.Update();
		l_GemMine.Update();
		l_GoldOnGems.Update();
		l_OffField.Update();

		Assert.Equal(1, l_Game.m_PlayerList[0].m_GoldCount);
		Assert.Equal(0, l_Game.m_PlayerList[0].m_GemCount);
		Assert.Equal(0, l_Game.m_PlayerList[1].m_GoldCount);
		Assert.Equal(1, l_Game.m_PlayerList[1].m_GemCount);
		Assert.True(l_GoldMine.IsMinning);
		Assert.False(l_GoldOnGems.IsMinning);
		Assert.False(l_OffField.IsMinning);
		Assert.Same(l_Gold.transform, GameDKit.Get<Transform>(l_GoldMine, "m_MineTransform"));
	}

	[Fact]
	public void TowerOnAShieldGlyphLightsItAndShrugsOffHalfAPointPerHit()
	{
		GameManager l_Game = Match();
		GameObject l_Object = new GameObject("Glyph");
		l_Object.SetActive(false);
		l_Object.layer = FIELD_LAYER;
		l_Object.AddComponent<BoxCollider>().size = new Vector3(6f, 0.2f, 6f);
		Glyph l_Glyph = l_Object.AddComponent<Glyph>();
		l_Glyph.m_Glyph = Glyph.GlyphType.Shield;
		l_Glyph.m_PlaneOn = new GameObject("On");
		l_Glyph.m_PointLight = new GameObject("Light").AddComponent<Light>();
		l_Object.SetActive(true);
		TowerNode_Building l_Tower = Landed(l_Game, 1, new Vector3(1f, 0.5f, 0f));
		TowerNode_Building l_Outside = Landed(l_Game, 1, new Vector3(9f, 0.5f, 0f));
		bool l_LitBefore = l_Glyph.m_PlaneOn.activeSelf;

		l_Tower.Update();
		l_Outside.Update();
		l_Tower.m_HitPoints.ApplyDamage(1, 2f);
		l_Outside.m_HitPoints.ApplyDamage(1, 2f);
		l_Tower.m_HitPoints.ApplyDamage(1, 0.3f);

		Assert.False(l_LitBefore);
		Assert.True(l_Glyph.m_PlaneOn.activeSelf);
		Assert.Equal(98.5f, l_Tower.m_HitPoints.m_CurrentHP, 4);
		Assert.Equal(98f, l_Outside.m_HitPoints.m_CurrentHP, 4);
	}

	[Fact]
	public void SpawnPointPlacesTheRacesKeepOnTheGroundAndPaintsItsFootprint()
	{
		GameManager l_Game = UnitsKit.Match(false);
		EnvironmentManager l_Environment = EnvironmentManager.m_Instance;
		l_Environment.m_PathManager = PathingManager.m_Instance;
		l_Environment.m_CollisionMap = new Texture2D(1024, 1024);
		GameDKit.Set(l_Environment, "m_CollsionField", new bool[1024, 1024]);
		l_Environment.m_TowerHeightMapData = new float[1024, 1024];
		GameObject l_Ground = new GameObject("Ground");
		l_Ground.layer = LayerMask.NameToLayer("Ground");
		l_Ground.transform.position = new Vector3(0f, -15f, 0f);
		l_Ground.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
		GameObject l_Keep = EngineHost.CreatePrefab("HumanKeep");
		l_Keep.AddComponent<Hitpoints>().m_NoHealthPlate = true;
		TowerNode_Building l_KeepBody = l_Keep.AddComponent<TowerNode_Building>();
		l_KeepBody.m_SkipGrowingMeshes = true;
		l_KeepBody.m_xLength = l_KeepBody.m_zLength = 2f;
		GameObject l_Object = new GameObject("SpawnPoint");
		l_Object.transform.position = new Vector3(10f, -10f, 5f);
		l_Object.transform.localScale = Vector3.one * 3f;
		l_Object.AddComponent<BoxCollider>();
		l_Object.AddComponent<MeshRenderer>();
		Waypoint l_Spawn = l_Object.AddComponent<Waypoint>();
		l_Spawn.m_HumanMainBasePrefab = l_Keep;
		EngineHost.RunFrame();

		TowerNode_Building l_Tower = l_Spawn.SpawnTower(new Race(Race.RaceType.Human));

		Assert.NotNull(l_Tower);
		Assert.Equal(new Vector3(10f, -14.5f, 5f), l_Tower.transform.position);
		Assert.Equal(3f, l_Object.GetComponent<BoxCollider>().size.x);
		Assert.NotEmpty(l_Tower.m_SurroundingPathSlots);
		Point l_Cell = EnvironmentHelper.ConvertWorldPointToMatrix(l_Tower.transform.position);
		Assert.False(PathingManager.m_Instance.VerifyPathableState(l_Cell));
		Assert.All(l_Tower.m_SurroundingPathSlots, a_Slot => Assert.True(PathingManager.m_Instance.VerifyPathableState(a_Slot)));
	}

	[Fact]
	public void TowerLandingInACaptureZoneStartsItsOwnersHold()
	{
		GameManager l_Game = Match();
		GameObject l_Object = new GameObject("CaptureZone");
		l_Object.SetActive(false);
		l_Object.layer = FIELD_LAYER;
		l_Object.AddComponent<BoxCollider>().size = new Vector3(6f, 0.2f, 6f);
		OccupyWaypoint l_Zone = l_Object.AddComponent<OccupyWaypoint>();
		foreach (string l_Part in new[] { "m_InactiveTransform", "m_VRInactiveTransform", "m_ActiveTransform" })
		{
			GameDKit.Set(l_Zone, l_Part, new GameObject(l_Part));
		}
		Projector l_Fade = new GameObject("Fade").AddComponent<Projector>();
		l_Fade.material = new Material((Shader)null);
		GameDKit.Set(l_Zone, "m_FadeRenderer", l_Fade);
		GameDKit.Set(l_Zone, "m_TurnOffOnAwake", false);
		l_Object.SetActive(true);
		TowerNode_Building l_Inside = Landed(l_Game, 2, new Vector3(2f, 0.5f, -2f));
		TowerNode_Building l_Outside = Landed(l_Game, 1, new Vector3(8f, 0.5f, 0f));

		l_Outside.Update();
		int l_BeforeInside = l_Zone.m_CurrentlyOccupying.Count;
		l_Inside.Update();

		Assert.Equal(0, l_BeforeInside);
		Assert.Equal(new[] { l_Inside }, l_Zone.m_CurrentlyOccupying);
		Assert.Equal(2, GameDKit.Get<int>(l_Zone, "m_CurrentTeam"));
		Assert.True(GameDKit.Get<GameObject>(l_Zone, "m_ActiveTransform").activeSelf);
	}
}
