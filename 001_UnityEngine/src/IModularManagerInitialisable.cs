/// <summary>
/// A modular manager that the root console manager can register and initialise.
/// </summary>
public interface IModularManagerInitialisable
{
	/// <summary>
	/// Registers the module that fits the current platform.
	/// </summary>
	void AutomaticallyRegisterModules();

	/// <summary>
	/// Initialises the manager and every registered module.
	/// </summary>
	void Initialise();
}
