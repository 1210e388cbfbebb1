/// <summary>
/// Platform service that the root console manager ticks every frame.
/// </summary>
public interface IRootConsoleModule : IModularModuleBase
{
	/// <summary>
	/// Called from RootConsoleManager.Update.
	/// </summary>
	void UpdateLoop();
}
