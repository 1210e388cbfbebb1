using System.Collections.Generic;
using Xunit;

/// <summary>
/// The start's boot, run through the game's own classes: from the first scene to the menu levels its code loads.
/// </summary>
public class BootTests
{
	[Fact]
	public void BootReachesTheMenuLevels()
	{
		List<string> l_Loaded = new List<string>();

		MenuKit.Boot(l_Loaded);

		Assert.Equal(new[] { Scenes.FIRST_SCENE, Scenes.PRE_MAIN_MENU_SCENE, Scenes.MAIN_MENU_SCENE }, l_Loaded);
		Assert.Equal(Scenes.MAIN_MENU_SCENE, JALVIBEXApplication.loadedLevelName);
	}
}
