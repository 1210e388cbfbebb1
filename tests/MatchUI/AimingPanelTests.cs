using UnityEngine;
using Xunit;
using static MatchUIKit;

/// <summary>Aiming and information panels: the power bar (PowerBar), the tower/projectile panel (InfoPanel), the minimap (MapOverlayManager).</summary>
public class AimingPanelTests
{
	[Fact]
	public void PowerBarDropsOnTheTowerShowsItsRangeAndClampsPower()
	{
		GameDMatch.Make(true);
		PowerBar l_Bar = PowerBar(new GameObject("Hud"));
		GameObject l_Root = l_Bar.gameObject;
		EngineHost.RunFrame();
		GameObject l_Tower = new GameObject("Tower");
		l_Tower.SetActive(false);
		l_Tower.transform.position = new Vector3(10f, 0f, 5f);
		TowerNode_Flinger l_Flinger = l_Tower.AddComponent<TowerNode_Flinger>();
		l_Flinger.m_ProjectileRange = 50f;

		l_Bar.Enable(l_Flinger, l_Tower.transform, 90f, 0f);
		EngineHost.RunFrames(30);
		Assert.Equal(new[] { "5", "50", "44%" }, new[] { l_Bar.m_MinPowerLabel.text, l_Bar.m_MaxPowerLabel.text, l_Bar.m_PercentageLabel.text });
		Assert.True(l_Bar.m_CompassRose.activeSelf && l_Bar.m_LastShotMarker.activeSelf);
		Assert.Equal(90f, l_Bar.m_LastShotMarker.transform.eulerAngles.y, 2);
		Assert.Equal(new Vector3(10f, 1f, 5f), l_Root.transform.position);

		l_Bar.UpdateBar(0f, l_Bar.m_Power);
		Assert.Equal("25", l_Bar.m_CurrentPowerLabel.text);
		l_Bar.UpdateBar(-90f, 2f);
		Assert.Equal("100%", l_Bar.m_PercentageLabel.text);
		Assert.False(l_Bar.m_CurrentPowerLabel.gameObject.activeSelf);
		Assert.Equal(270f, l_Bar.m_Angle, 2);
		l_Bar.Disable();
		EngineHost.RunFrames(30);
		Assert.False(l_Bar.m_CompassRose.activeSelf || l_Bar.m_AimingComplex.activeSelf || l_Bar.m_LastShotMarker.activeSelf);
	}

	[Fact]
	public void InfoPanelDescribesTheRingChoiceAndSlidesBackToRest()
	{
		EngineHost.Reset();
		InfoPanel l_Panel = InfoPanel(new GameObject("Hud"), "InfoPanel");
		l_Panel.transform.localPosition = new Vector3(0f, 50f, 0f);
		Projectile l_Projectile = Shot("Boulder", 2f);
		GameObject l_Tower = new GameObject("Tower");
		l_Tower.SetActive(false);
		TowerNode_Flinger l_Flinger = l_Tower.AddComponent<TowerNode_Flinger>();
		l_Flinger.m_ThingsToFling = new[] { l_Projectile };

		l_Panel.UpdateFromSelectionRing(l_Flinger, 0);
		Assert.Equal("Boulder description", l_Panel.m_DescriptionInfo.text);
		Assert.Equal(new[] { 1f, 1f, 0f }, System.Array.ConvertAll(l_Panel.m_HealthBarInfo.m_Hearts, h => h.fillAmount));
		Assert.Equal(Color.red, l_Panel.m_HealthBarInfo.m_Hearts[0].color);
		l_Panel.DeactivateProjectile();
		EngineHost.RunFrames(40);
		Assert.Equal(50f, l_Panel.transform.localPosition.y, 2);

		l_Panel.ActivateProjectile(l_Projectile);
		EngineHost.RunFrames(40);
		Assert.Equal(70f, l_Panel.transform.localPosition.y, 2);
		l_Panel.DeactivateProjectile();
		EngineHost.RunFrames(40);
		Assert.Equal(50f, l_Panel.transform.localPosition.y, 2);
	}

	[Fact]
	public void MinimapTakesOverTheStickAndZoomsAndPansWithinItsBounds()
	{
		EngineHost.Reset();
		Pads();
		CameraControl l_Camera = Screens().m_LocalCamera;
		GameObject l_Root = new GameObject("Minimap");
		MapOverlayManager l_Map = l_Root.AddComponent<MapOverlayManager>();
		l_Map.m_MiniMapParent = Child(l_Root, "Map");
		l_Map.m_MiniMapParent.SetActive(false);
		l_Map.m_MiniMapCamera = Child<Camera>(l_Map.m_MiniMapParent, "MapCamera");
		l_Map.m_MiniMapCamera.orthographicSize = l_Map.m_ZoomedOutSize;
		l_Map.m_MinX = l_Map.m_MinZ = -50f;
		l_Map.m_MaxX = l_Map.m_MaxZ = 50f;
		GameObject l_Shown = new GameObject("Legend");
		GameObject l_Hidden = new GameObject("Hud");
		l_Map.m_EnableWhenEnabled = new[] { l_Shown };
		l_Map.m_DisableWhenEnabled = new[] { l_Hidden };

		l_Map.ToggleMiniMap();
		Assert.True(l_Map.m_MiniMapParent.activeSelf && l_Shown.activeSelf);
		Assert.False(l_Hidden.activeSelf || l_Camera.enabled);
		InputDevice.SetKey(KeyCode.A, true);
		InputDevice.SetKey(KeyCode.UpArrow, true);
		EngineHost.RunFrames(600);
		Assert.Equal(-50f, l_Map.m_MiniMapCamera.transform.localPosition.x, 2);
		Assert.Equal(0f, l_Map.m_MiniMapCamera.transform.localPosition.z, 2);
		Assert.InRange(l_Map.m_MiniMapCamera.orthographicSize, l_Map.m_ZoomedInSize, l_Map.m_ZoomedInSize + 1f);

		InputDevice.Clear();
		l_Map.ToggleMiniMap();
		Assert.True(l_Hidden.activeSelf && l_Camera.enabled);
		Assert.False(l_Shown.activeSelf);
	}
}
