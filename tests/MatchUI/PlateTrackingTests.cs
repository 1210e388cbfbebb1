using UnityEngine;
using Xunit;
using static MatchUIKit;

/// <summary>World-anchored interface plates (Base2DPlate): follow the target on the player's screen, hide off screen, go with it.</summary>
public class PlateTrackingTests
{
	[Fact]
	public void PlateFollowsItsTargetOnTheScreenHidesBehindTheCameraAndGoesWithIt()
	{
		PlayerUIManager l_Screen = Match(out GameManager l_Game);
		l_Screen.gameObject.SetActive(true);
		l_Screen.Initialize(1, 1, 0);
		Camera l_UICamera = l_Screen.m_GUIScreen.m_GUICamera;
		l_UICamera.orthographic = true;
		l_UICamera.orthographicSize = 1f;
		GameObject l_Target = new GameObject("Target");
		GameObject l_PlateObject = new GameObject("Plate");
		l_PlateObject.AddComponent<UIWidget>();
		Base2DPlate l_Plate = l_PlateObject.AddComponent<Base2DPlate>();
		l_Plate.PlateInitialize(0, l_Target.transform);
		ScreenManager.m_Instance.m_PlateList.Add(l_Plate);
		l_Plate.ShowPlate(true);
		EngineHost.RunFrame();
		Assert.Same(l_Screen.m_GUIScreen.m_HealthBarHolder, l_PlateObject.transform.parent);
		Assert.Equal(0f, l_PlateObject.transform.position.x, 3);
		Assert.Equal(1f, l_PlateObject.GetComponent<UIWidget>().alpha);

		l_Target.transform.position = new Vector3(3f, 0f, 0f);
		EngineHost.RunFrame();
		Assert.InRange(l_PlateObject.transform.position.x, 0.05f, 1f);
		Assert.Equal(0f, l_PlateObject.transform.localPosition.z);
		l_Target.transform.position = new Vector3(0f, 0f, -60f);
		EngineHost.RunFrame();
		Assert.Equal(0f, l_PlateObject.GetComponent<UIWidget>().alpha);

		Object.Destroy(l_Target);
		EngineHost.RunFrames(2);
		Assert.True(l_Plate == null);
		Assert.Empty(ScreenManager.m_Instance.m_PlateList);
	}
}
