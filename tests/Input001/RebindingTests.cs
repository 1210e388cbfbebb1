/*
 * Checks that RebindKeyChooseController waits for input. After an idle frame, its controls panel
 * stays hidden. The first press, from a pad button or a keyboard key, shows the panel and
 * deactivates the chooser's own object.
 */
using UnityEngine;
using Xunit;

/// <summary>The key rebinding screen's chooser: the controls panel shows on the first input.</summary>
public class RebindingTests
{
	[Theory]
	[InlineData(KeyCode.Joystick2Button1)]
	[InlineData(KeyCode.F)]
	public void ControlsPanelShowsOnFirstInput(KeyCode a_Key)
	{
		InputSystemTests.CreateControllerManager();
		GameObject l_Panel = new GameObject("Controls");
		l_Panel.SetActive(false);
		RebindKeyChooseController l_Chooser = new GameObject("Chooser").AddComponent<RebindKeyChooseController>();
		l_Chooser.m_ControlsParent = l_Panel;
		EngineHost.RunFrame();
		Assert.False(l_Panel.activeSelf);

		InputSystemTests.Press(a_Key, true);

		Assert.True(l_Panel.activeSelf);
		Assert.False(l_Chooser.gameObject.activeSelf);
	}
}
