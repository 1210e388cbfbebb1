using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The start's step reader: the player's steps reach the booted menu's buttons and the game's input.</summary>
public class StepsTests
{
	[Fact]
	public void StepsClickTheCustomMatchButtonAndPressAKeyThere()
	{
		EngineHost.Reset();
		Scenes.RegisterAll();
		AssetBundleKit.Relaunch();
		Scenes.LoadFirstScene();
		StringWriter l_Out = new StringWriter();
		Steps.Run(new StringReader("# boot to the signed-in menu\nframes 360"), l_Out, 1000);
		ControllerManager.m_LastControllerUsed = ControllerManager.Instance.GetController(0);

		int l_Ran = Steps.Run(new StringReader("click CustomMatchButton\npress Spaec\npress Space"), l_Out, 1000);

		Assert.Equal(3, l_Ran);
		Assert.NotNull(GameObject.Find("CustomMatch"));
		Assert.Null(GameObject.Find("Root"));
		Assert.IsType<KeyboardMouseController>(ControllerManager.m_LastControllerUsed);
		Assert.Contains("Frame 360: click CustomMatchButton", l_Out.ToString());
		Assert.Contains("Line 2: bad step [press Spaec]", l_Out.ToString());
	}
}
