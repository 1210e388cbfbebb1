/*
 * Answers permission checks for a fixed set of actions. CheckForPermission first consults a static
 * per-type cache and, on a usable hit, replies through a one-frame coroutine; otherwise it offers
 * a PermissionCheckData to each module in turn until one accepts. Modules reply through
 * FireCallback, which by default caches the result before calling the caller back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PermissionsManager : ModularManagerBase<PermissionsManager, IPermissionsModule>
{
	public enum PermissionType
    {
        USER_GENERATED_CONTENT,
        JOIN_ONLINE_SESSION,
        START_ONLINE_SESSION,
        TEXT_CHAT,
        VOICE_CHAT,
        ACCESS_ONLINE_CONTENT,
    }

    /// <summary>
    /// Static, so cached results are shared by every instance and outlive scene loads; one bool per
    /// PermissionType.
    /// </summary>
    private static Dictionary<PermissionType, bool> m_CachedPermissionRequestItems = new Dictionary<PermissionType, bool>();


    #region --- UNITY FUNCTIONS ---

    protected override void Awake()
    {
        base.Awake();

        MonoBehaviourSingletonPersistent<RootConsoleManager>.Instance.RegisterModularManagerForAutoInitialisation(this);
    }

    protected override IPermissionsModule GetModuleForPlatform(SupportedModulePlatforms a_Platform)
    {
        return base.GetModuleForPlatform(a_Platform);
    }

    #endregion


    #region --- INITIALISATION ---

    public override void Initialise()
    {
        if (!m_IsInitialised)
        {
            // The default module is registered before base.Initialise, and only while
            // m_IsInitialised is false.
            RegisterNewModule(new DefaultPermissionsModule());
        }

		base.Initialise();
    }

    #endregion


    #region --- PERMISSIONS ---

    /// <summary>
    /// Carries one request from CheckForPermission to a module and back; the module answers by
    /// calling FireCallback.
    /// </summary>
    public class PermissionCheckData
    {
        public PermissionType m_PermissionType;
        public string m_ActionNiceName;
        public Action<bool> m_Callback;
        public bool m_ShowPlatformPopupIfFailed;

        public PermissionCheckData(PermissionType a_PermissionType, string a_ActionNiceName, Action<bool> a_Callback, bool a_ShowPlatformPopupIfFailed)
        {
            m_PermissionType = a_PermissionType;
            m_ActionNiceName = a_ActionNiceName;
            m_Callback = a_Callback;
            m_ShowPlatformPopupIfFailed = a_ShowPlatformPopupIfFailed;
        }

        /// <summary>
        /// a_ShouldCacheResult defaults to true, so a module calling FireCallback(result) stores
        /// the answer for later checks of the same type; it is cached even when m_Callback is null.
        /// </summary>
        public void FireCallback(bool a_Result, bool a_ShouldCacheResult = true)
        {
            if (a_ShouldCacheResult)
            {
                AddCachedPermission(m_PermissionType, a_Result);
            }

            if (m_Callback != null)
            {
                m_Callback(a_Result);
            }
        }
    }

    public void CheckForPermission(PermissionType a_PermissionType, string a_ActionNiceName, Action<bool> a_Callback, bool a_ShowPlatformPopupIfFailed = true, bool a_IgnoreCache = false)
    {
        PermissionCheckData _PCD = new PermissionCheckData(a_PermissionType, a_ActionNiceName, a_Callback, a_ShowPlatformPopupIfFailed);

        // If we already have a cached value for the result, fire back the callback at the end of the frame
        if (!a_IgnoreCache && HasCachedPermission(a_PermissionType))
        {
            // Example: a cached true, or a cached false with a_ShowPlatformPopupIfFailed false, is
            // replayed next frame; a cached false with the popup flag true drops through to the
            // modules so they run the check again.
            bool _PermissionResult = GetCachedPermission(a_PermissionType);

            // ONLY show the popup if the result is FALSE!
            if (_PermissionResult == false && a_ShowPlatformPopupIfFailed == true)
            {
            }
            else
            {
                StartCoroutine(FireCallbackDelayed(_PCD, _PermissionResult));
                return;
            }
        }

        // Try to call the new module
        for (int i = 0; i < m_ModulesList.Count; ++i)
        {
            // Modules are asked in registration order; the first to return true owns the request
            // and must fire its callback.
            bool _Result = m_ModulesList[i].CheckForPermission(_PCD);
            if (_Result)
            {
                return;
            }
        }

        // If no module accepts, including when none is registered, the caller's callback is never
        // invoked.
        Debug.LogError("None of the Permissions Manager Modules were able to check for permissions!");
    }
	
	private IEnumerator FireCallbackDelayed(PermissionCheckData a_PCD, bool a_Result)
	{
		// OMG HACK -->> Needed to fix a race condition were the permission is checked before its updated by the xbox callback on Awake()'s.
		yield return null;
		
		// False because the value already came from the cache; storing it again would change
		// nothing.
		a_PCD.FireCallback(a_Result, false);
	}

    public void ShowErrorPopupManually(PermissionCheckData a_PCD)
    {
        string _Title = "Permission Error";
        // m_ActionNiceName sits mid-sentence, so "send messages" reads "You are unable to send
        // messages because of...".
        string _Message = "You are unable to " + a_PCD.m_ActionNiceName + " because of permission settings on your account.";

        if (OnErrorMessageToBeDisplayed != null)
        {
            OnErrorMessageToBeDisplayed(_Title, _Message);
        }
        else
        {
            Debug.LogError("Error - needed to show a popup manually to display permission error, but no listener has been subscribed to the PermissionsManager.OnErrorMessageToBeDisplayed event!\n" + _Title + "\n" + _Message);
        }
    }
    
    #endregion


    #region --- CACHING ---

    public static event Action<string, string> OnErrorMessageToBeDisplayed;

    private static void AddCachedPermission(PermissionType a_PermissionType, bool a_Result)
    {
        // Storing the same value again is silent; only a flip, such as true then false, logs the
        // warning, and the new value still replaces the old.
        if (m_CachedPermissionRequestItems.ContainsKey(a_PermissionType) && m_CachedPermissionRequestItems[a_PermissionType] != a_Result)
        {
            Debug.LogWarning("You are replacing a cached permission with the opposite result - this seems unusual...");
        }

        m_CachedPermissionRequestItems[a_PermissionType] = a_Result;
    }

    private static bool HasCachedPermission(PermissionType a_PermissionType)
    {
        return m_CachedPermissionRequestItems.ContainsKey(a_PermissionType);
    }

    private static bool GetCachedPermission(PermissionType a_PermissionType)
    {
        if (m_CachedPermissionRequestItems.ContainsKey(a_PermissionType))
        {
            return m_CachedPermissionRequestItems[a_PermissionType];
        }
        else
        {
            // A missing entry reads as false, so a caller that skips HasCachedPermission sees a
            // denial.
            Debug.LogError("Trying to get a cached permission when it hasnt been cached yet! Defaulting to FALSE!");
            return false;
        }
    }

    private static void ClearCachedPermissions()
    {
        m_CachedPermissionRequestItems.Clear();
    }

    #endregion
}
