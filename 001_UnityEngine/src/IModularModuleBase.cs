using UnityEngine;

/// <summary>
/// Base contract of every platform module that a modular manager runs through.
/// </summary>
public interface IModularModuleBase
{
	/// <summary>
	/// Called once by the owning manager; modules fetch the manager from the given component.
	/// </summary>
	void Initialise(MonoBehaviour a_ModularManagerMB);

	/// <summary>
	/// Called when the owning manager goes.
	/// </summary>
	void Shutdown();
}
