using System.Collections.Generic;

/// <summary>
/// A platform multiplayer session handle.
/// </summary>
public interface IMultiplayerSession
{
	/// <summary>
	/// The custom properties the session was created with.
	/// </summary>
	List<KeyValuePair<string, string>> GetCustomProperties();
}
