/// <summary>
/// Build facts of this build: no extra defines, and the scenes the game loads by name.
/// </summary>
public static class jalvibexBuildInfo
{
	public static readonly string[] OTHER_DEFINES = new string[0];

	public static readonly string[] SCENES_IN_BUILD = new string[]
	{
		"scConsoleManagersInit",
		"scPreMainMenu",
		"scMainMenu",
		"scBlank",
	};
}
