/*
 * Keeps one current presence option, picked by ID from a list supplied through SetPresenceOptions,
 * and pushes it to every registered presence module for each user known to ConsoleUserManager. A
 * presence change, a newly signed-in user and a module registered after initialisation each
 * trigger that push, so late arrivals still receive the current option. The Editor platform gets
 * an EditorGamePresenceModule, and other platforms defer to the base class. SetPresenceOptions
 * must be called before UpdatePresence, which otherwise only logs an error.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GamePresenceManager : ModularManagerBase<GamePresenceManager, IGamePresenceModule>
{
	/// <summary>
	/// Pairs a numeric ID, which UpdatePresence(int) uses for lookup, with a string ID and a
	/// display name.
	/// </summary>
	public class PresenceOption
	{
		public int m_PresenceUniqueID;

		public string m_PresenceStringID;

		public string m_PresenceNiceName;

		public PresenceOption(int a_PresenceUniqueID, string a_PresenceStringID, string a_PresenceNiceName)
		{
			m_PresenceUniqueID = a_PresenceUniqueID;
			m_PresenceStringID = a_PresenceStringID;
			m_PresenceNiceName = a_PresenceNiceName;
		}

		public override string ToString()
		{
			return "PresenceOption [" + m_PresenceUniqueID + " | " + m_PresenceStringID + " | " + m_PresenceNiceName + "]";
		}
	}

	private PresenceOption[] m_AllPresenceOptions;

	private PresenceOption m_CurrentPresenceOption;

	protected override void Awake()
	{
		base.Awake();
		// Hands this manager to RootConsoleManager for its auto-initialisation list.
		MonoBehaviourSingletonPersistent<RootConsoleManager>.Instance.RegisterModularManagerForAutoInitialisation(this);
	}

	public override void Initialise()
	{
		base.Initialise();
		// Initialise runs again on every presence change: the handler is taken off first so it is held once.
		MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.OnConsoleUserSignedIn -= ConsoleUserManager_Instance_OnConsoleUserSignedIn;
		MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.OnConsoleUserSignedIn += ConsoleUserManager_Instance_OnConsoleUserSignedIn;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance != null)
		{
			MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.OnConsoleUserSignedIn -= ConsoleUserManager_Instance_OnConsoleUserSignedIn;
		}
	}

	private void ConsoleUserManager_Instance_OnConsoleUserSignedIn(IConsoleUser a_UserSignedIn)
	{
		// Nothing is pushed to a newly signed-in user until some presence has been chosen.
		if (m_CurrentPresenceOption != null)
		{
			UpdatePresenceForUser(a_UserSignedIn, m_CurrentPresenceOption);
		}
	}

	protected override IGamePresenceModule GetModuleForPlatform(SupportedModulePlatforms a_Platform)
	{
		return a_Platform == SupportedModulePlatforms.Editor ? new EditorGamePresenceModule() : base.GetModuleForPlatform(a_Platform);
	}

	public override void RegisterNewModule(IGamePresenceModule a_ModuleToRegister)
	{
		base.RegisterNewModule(a_ModuleToRegister);
		// Before initialisation, or before any presence is set, a new module is only registered.
		// Otherwise it is brought up to date for every known user straight away.
		if (m_IsInitialised && m_CurrentPresenceOption != null)
		{
			for (int i = 0; i < MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.AllUsers.Count; i++)
			{
				a_ModuleToRegister.UpdatePresence(MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.AllUsers[i], m_CurrentPresenceOption);
			}
		}
	}

	public void SetPresenceOptions(PresenceOption[] a_PresenceOptions)
	{
		m_AllPresenceOptions = a_PresenceOptions;
	}

	public void UpdatePresence(int a_PresenceUniqueID)
	{
		if (m_AllPresenceOptions == null)
		{
			Debug.LogError("No presence options exist! Cannot update presence.");
			return;
		}
		// Linear search, so with duplicate IDs the first match in the array wins.
		for (int i = 0; i < m_AllPresenceOptions.Length; i++)
		{
			if (m_AllPresenceOptions[i].m_PresenceUniqueID == a_PresenceUniqueID)
			{
				UpdatePresence(m_AllPresenceOptions[i]);
				return;
			}
		}
		Debug.LogError("No presence option with ID [" + a_PresenceUniqueID + "] exists! Cannot update presence.");
	}

	private void UpdatePresence(PresenceOption a_PresenceOption)
	{
		if (m_AllPresenceOptions == null)
		{
			Debug.LogError("No presence options exist! Cannot update presence!");
			return;
		}
		Initialise();
		// Reference comparison: choosing the option that is already current does nothing, so
		// repeat calls do not re-send presence. ForceRefreshPresence clears the field to get past
		// this check.
		if (m_CurrentPresenceOption != a_PresenceOption)
		{
			Debug.Log("Setting presence to [" + a_PresenceOption + "] (was [" + m_CurrentPresenceOption + "]).");
			m_CurrentPresenceOption = a_PresenceOption;
			for (int i = 0; i < MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.AllUsers.Count; i++)
			{
				UpdatePresenceForUser(MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.AllUsers[i], m_CurrentPresenceOption);
			}
		}
	}

	private void UpdatePresenceForUser(IConsoleUser a_ConsoleUser, PresenceOption a_PresenceOption)
	{
		for (int i = 0; i < m_ModulesList.Count; i++)
		{
			m_ModulesList[i].UpdatePresence(a_ConsoleUser, m_CurrentPresenceOption);
		}
	}

	public void ForceRefreshPresence()
	{
		PresenceOption a_PresenceOption = m_CurrentPresenceOption;
		// Clearing the field first makes the inequality check in UpdatePresence pass, so the same
		// option is re-sent to every module for every user. If no option had been set, null is
		// passed, null equals null, and nothing is sent.
		m_CurrentPresenceOption = null;
		UpdatePresence(a_PresenceOption);
	}
}
