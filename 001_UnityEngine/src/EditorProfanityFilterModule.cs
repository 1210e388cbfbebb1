/*
 * Passes every message through unchanged: one frame after the request, the callback gets the
 * original text with WasFiltered false and FullyFiltered true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EditorProfanityFilterModule : IModularModuleBase, IProfanityFilterModule
{
    private ProfanityFilterManager m_ProfanityFilter;

    #region --- INITIALISATION ---

    public void Initialise(MonoBehaviour a_ProfanityFilterMB)
    {
        m_ProfanityFilter = a_ProfanityFilterMB.GetComponent<ProfanityFilterManager>();
    }

    public void Shutdown()
    {
    }

    #endregion


    #region --- PROFANITY FILTERING ---

    public bool DetectProfanityAsync(ProfanityFilterManager.ProfanityRequestItem a_ProfanityRequestItem)
    {
        // Use a coroutine so the filtering happens at the end of the frame regardless
        m_ProfanityFilter.StartCoroutine(FireCallbackDelayed(a_ProfanityRequestItem));
        // True ends ProfanityFilterManager's module loop, so later modules never see the request.
        return true;
    }

    private IEnumerator FireCallbackDelayed(ProfanityFilterManager.ProfanityRequestItem a_ProfanityRequestItem)
    {
        yield return null;
        // The final false keeps this result out of the manager's message cache, so repeat messages
        // come back here.
        a_ProfanityRequestItem.FireCallback(false, true, a_ProfanityRequestItem.m_Message, false);
    }

    #endregion
}
