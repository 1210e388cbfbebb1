/// <summary>
/// Rich-presence backend of the game presence manager.
/// </summary>
public interface IGamePresenceModule : IModularModuleBase
{
	/// <summary>
	/// Shows the presence option for the user on the platform.
	/// </summary>
	void UpdatePresence(IConsoleUser a_ConsoleUser, GamePresenceManager.PresenceOption a_PresenceOption);
}
