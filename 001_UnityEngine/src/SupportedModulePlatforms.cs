/// <summary>
/// The platform key a modular manager uses to choose its module.
/// </summary>
public enum SupportedModulePlatforms
{
	Editor,
	GooglePlay,
}
