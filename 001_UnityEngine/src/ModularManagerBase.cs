using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Persistent manager that runs through platform modules: AutomaticallyRegisterModules registers the
/// module GetModuleForPlatform gives for the current platform, and Initialise initialises every
/// registered module once. Modules registered later are initialised at once.
/// </summary>
public abstract class ModularManagerBase<TManager, TModule> : MonoBehaviourSingletonPersistent<TManager>, IModularManagerInitialisable
	where TManager : ModularManagerBase<TManager, TModule>
	where TModule : class, IModularModuleBase
{
	#region --- VARIABLES ---

	protected List<TModule> m_ModulesList = new List<TModule>();
	protected bool m_IsInitialised;

	private event System.Action OnInitialised_Private;

	/// <summary>
	/// The platform this build runs on: Google Play on Android device builds, else Editor.
	/// </summary>
	protected static SupportedModulePlatforms CurrentPlatform
	{
		get
		{
#if UNITY_ANDROID && DEVICE_BUILD
			return SupportedModulePlatforms.GooglePlay;
#else
			return SupportedModulePlatforms.Editor;
#endif
		}
	}

	#endregion


	#region --- INITIALISATION ---

	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// The module for a platform; null here, so a manager without an override runs with no module.
	/// </summary>
	protected virtual TModule GetModuleForPlatform(SupportedModulePlatforms a_Platform)
	{
		return null;
	}

	/// <summary>
	/// Registers the module for the current platform, if there is one and it is not registered yet.
	/// </summary>
	public void AutomaticallyRegisterModules()
	{
		TModule _Module = GetModuleForPlatform(CurrentPlatform);
		if (_Module != null)
		{
			RegisterNewModule(_Module);
		}
	}

	/// <summary>
	/// Adds a module; once the manager is initialised the module is initialised at once.
	/// </summary>
	public virtual void RegisterNewModule(TModule a_ModuleToRegister)
	{
		if (a_ModuleToRegister == null || m_ModulesList.Contains(a_ModuleToRegister))
		{
			return;
		}

		m_ModulesList.Add(a_ModuleToRegister);

		if (m_IsInitialised)
		{
			a_ModuleToRegister.Initialise(this);
		}
	}

	/// <summary>
	/// Initialises every registered module; later calls do nothing.
	/// </summary>
	public virtual void Initialise()
	{
		if (!m_IsInitialised)
		{
			m_IsInitialised = true;
			for (int i = 0; i < m_ModulesList.Count; ++i)
			{
				m_ModulesList[i].Initialise(this);
			}
			Debug.Log(typeof(TManager).Name + " initialised with module(s) [" + string.Join(", ", m_ModulesList.ConvertAll(a_Module => a_Module.GetType().Name)) + "].");

			if (OnInitialised_Private != null)
			{
				System.Action _Actions = OnInitialised_Private;
				OnInitialised_Private = null;
				_Actions();
			}
		}
	}

	/// <summary>
	/// Runs the action at once if the manager is initialised, otherwise once when it initialises.
	/// </summary>
	public void FireOnInitialisedOrNow(System.Action a_Action)
	{
		if (a_Action != null)
		{
			if (m_IsInitialised)
			{
				a_Action();
			}
			else
			{
				OnInitialised_Private += a_Action;
			}
		}
	}

	protected override void OnDestroy()
	{
		for (int i = 0; i < m_ModulesList.Count; ++i)
		{
			m_ModulesList[i].Shutdown();
		}
		m_ModulesList.Clear();
		m_IsInitialised = false;

		base.OnDestroy();
	}

	#endregion
}
