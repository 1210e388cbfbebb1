/*
 * Checks text for profanity through pluggable modules and remembers recent answers.
 * DetectProfanityAsync makes sure the manager is initialised, then searches a static cache keyed
 * by the exact input; a hit is replayed one frame later, a miss is wrapped in a
 * ProfanityRequestItem and offered to each module until one accepts. Modules answer through
 * FireCallback, which by default caches the result. Callers can also queue actions to run once on
 * the next Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class ProfanityFilterManager : ModularManagerBase<ProfanityFilterManager, IProfanityFilterModule>
{
    #region --- DYNAMIC ---

    /// <summary>
    /// One cached answer: the exact input text and the result flags; m_OutputMessage is kept only
    /// when the text was filtered.
    /// </summary>
    private class ProfanityRequestItemCached
    {
        public string m_InputMessage;
        public string m_OutputMessage;
        public bool m_WasFiltered;
        public bool m_FullyFiltered;
    }

    public class ProfanityRequestItem
    {
        public string m_Message;
        public ProfanityFilteredDelegate m_Callback;
        /// <summary>
        /// Caller data handed back unchanged in the callback, so one delegate can serve several
        /// requests.
        /// </summary>
        public object m_Context;
        public bool m_SkipComprehensiveFiltering;

        public ProfanityRequestItem(string a_Message, ProfanityFilteredDelegate a_Callback, object a_Context, bool a_SkipComprehensiveFiltering)
        {
            m_Message = a_Message;
            m_Callback = a_Callback;
            m_Context = a_Context;
            m_SkipComprehensiveFiltering = a_SkipComprehensiveFiltering;
        }

        public void FireCallback(bool a_WasFiltered, bool a_FullyFiltered, string a_FilteredString, bool a_ShouldCacheResult = true)
        {
            // m_Message is the cache key, so a later request with the identical string, case and
            // whitespace included, is served from the cache.
            if (a_ShouldCacheResult)
            {
                AddCachedItem(m_Message, a_FilteredString, a_WasFiltered, a_FullyFiltered);
            }

            if (m_Callback != null)
            {
                m_Callback(a_WasFiltered, a_FullyFiltered, a_FilteredString, m_Context);
            }
        }
    }

    public delegate void ProfanityFilteredDelegate(bool a_WasFiltered, bool a_FullyFiltered, string a_FilteredString, System.Object a_Context);

    /// <summary>
    /// Newest entries sit at index 0; static, so the cache is shared across instances and survives
    /// scene loads.
    /// </summary>
    private static List<ProfanityRequestItemCached> m_CachedProfanityRequestItems = new List<ProfanityRequestItemCached>();
    /// <summary>
    /// Caps the cache: inserting entry 251 drops the oldest one from the end of the list.
    /// </summary>
    private const int MAX_NUM_CACHED_ITEMS = 250;

    #endregion


    #region --- UNITY FUNCTIONS ---

    protected override void Awake()
    {
        base.Awake();

        MonoBehaviourSingletonPersistent<RootConsoleManager>.Instance.RegisterModularManagerForAutoInitialisation(this);
    }

    protected override IProfanityFilterModule GetModuleForPlatform(SupportedModulePlatforms a_Platform)
    {
        return base.GetModuleForPlatform(a_Platform);
    }

    public override void RegisterNewModule(IProfanityFilterModule a_ModuleToRegister)
    {
        base.RegisterNewModule(a_ModuleToRegister);

        if (m_IsInitialised)
        {
            Debug.LogError("Registering a new Profanity filter after it has initialised is not advised. Get in before the Profanity filter initialises!");
        }
    }

    #endregion


    #region --- DELAYED FUNCTIONALITY ---

    private event Action CallNextUpdate;

    public void RegisterFunctionCallOnNextUpdate(Action a_FunctionToCall)
    {
        // Subscriptions gather on one multicast delegate; the same action added twice runs twice.
        CallNextUpdate += a_FunctionToCall;
    }

    private void Update()
    {
        if (CallNextUpdate != null)
        {
            Action _Calls = CallNextUpdate;
            // Cleared before invoking, so actions registered by these calls wait for the following
            // Update instead of running now or being lost.
            CallNextUpdate = null;
            _Calls();
        }
    }

    #endregion


    #region --- INITIALISATION ---

    public override void Initialise()
    {
        if (!m_IsInitialised)
        {
            // Only while not yet initialised, so the RegisterNewModule error above is not logged
            // for this default module.
            RegisterNewModule(new EditorProfanityFilterModule());
        }

		base.Initialise();
    }

    #endregion


    #region --- WORDS ---

    public void DetectProfanityAsync(string a_Message, ProfanityFilteredDelegate a_Callback, object a_Context = null, bool a_SkipComprehensiveFiltering = false)
    {
        // Called on every request so filtering works even if RootConsoleManager has not
        // initialised this manager yet; it relies on the m_IsInitialised guard in Initialise
        // against adding the default module twice.
        Initialise();

        ProfanityRequestItemCached _Cache = GetCachedItem(a_Message);
        if (_Cache != null)
        {
            // Use a coroutine so the filtering happens at the end of the frame regardless
            StartCoroutine(FireCallbackDelayed(_Cache, a_Callback, a_Context));
        }
        else
        {
            // Create the new request
            ProfanityRequestItem _ProfanityRequestItem = new ProfanityRequestItem(a_Message, a_Callback, a_Context, a_SkipComprehensiveFiltering);

            // Try to call the new module
            for (int i = 0; i < m_ModulesList.Count; ++i)
            {
                // The first module to return true owns the request and must call FireCallback; if
                // none does, the callback never runs.
                bool _Result = m_ModulesList[i].DetectProfanityAsync(_ProfanityRequestItem);
                if (_Result)
                {
                    return;
                }
            }

            Debug.LogError("None of the Profanity Filter Modules were able to filter this message!");
        }
    }

    private IEnumerator FireCallbackDelayed(ProfanityRequestItemCached a_PRIC, ProfanityFilteredDelegate a_Callback, object a_Context)
    {
        yield return null;

        if (a_Callback != null)
        {
            // For a cached message that was not filtered, m_OutputMessage is null, so callers
            // receive a null string rather than the original text.
            a_Callback(a_PRIC.m_WasFiltered, a_PRIC.m_FullyFiltered, a_PRIC.m_OutputMessage, a_Context);
        }
    }
    #endregion


    #region --- CACHING ---
    
    private static void AddCachedItem(string a_InputMessage, string a_OutputMessage, bool a_WasFiltered, bool a_FullyFiltered)
    {
        // Duplicates are not checked, so the same input can be stored more than once;
        // GetCachedItem returns the newest copy.
        ProfanityRequestItemCached _PCI = new ProfanityRequestItemCached();
        _PCI.m_InputMessage = a_InputMessage;
        _PCI.m_WasFiltered = a_WasFiltered;
        _PCI.m_FullyFiltered = a_FullyFiltered;

        // Store the cached message ONLY if the profanity detector filtered the output!
        if (_PCI.m_WasFiltered)
        {
            _PCI.m_OutputMessage = a_OutputMessage;
        }
        else
        {
            _PCI.m_OutputMessage = null;
        }

        // The newest item goes to the front of the list, the oldest one is dropped from the end
        m_CachedProfanityRequestItems.Insert(0, _PCI);

        if (m_CachedProfanityRequestItems.Count > MAX_NUM_CACHED_ITEMS)
        {
            m_CachedProfanityRequestItems.RemoveAt(m_CachedProfanityRequestItems.Count - 1);
        }
    }

    private static ProfanityRequestItemCached GetCachedItem(string a_InputMessage)
    {
        for (int i = 0; i < m_CachedProfanityRequestItems.Count; ++i)
        {
            // Exact, case-sensitive string equality over a linear scan of up to 250 entries per
            // request.
            if (m_CachedProfanityRequestItems[i].m_InputMessage == a_InputMessage)
            {
                return m_CachedProfanityRequestItems[i];
            }
        }

        return null;
    }

    #endregion
}
