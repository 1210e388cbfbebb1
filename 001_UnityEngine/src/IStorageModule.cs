/// <summary>
/// Per-user save-data backend of the storage manager.
/// </summary>
public interface IStorageModule : IModularModuleBase
{
	/// <summary>
	/// Loads the user's saved bytes; the callback gets success and the bytes (null for none).
	/// </summary>
	void LoadStorageForUser(IConsoleUser a_ConsoleUser, System.Action<bool, byte[]> a_Callback);

	/// <summary>
	/// Saves the user's bytes; the callback gets success.
	/// </summary>
	void SaveStorageForUser(IConsoleUser a_ConsoleUser, byte[] a_DataToSave, System.Action<bool> a_Callback);
}
