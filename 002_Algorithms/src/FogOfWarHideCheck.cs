/*
 * Hides or shows an object's renderers depending on whether its position is in fog, re-checking on
 * each FogOfWarChanged event. The event subscription lasts from Awake until OnDestroy.
 */
using System;
using System.Collections;
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
public class FogOfWarHideCheck : MonoBehaviour
{
    public Renderer[] m_Renderers;

    private void Awake()
    {
        FogOfWarManager.FogOfWarChanged += new Action(this.HandleFogOfWarChanged);
    }

    private void OnDestroy()
    {
        FogOfWarManager.FogOfWarChanged -= new Action(this.HandleFogOfWarChanged);
    }

    private void Start()
    {
        // Renderers are collected one frame after Start, overwriting any assigned in the
        // inspector, and then the current fog state is applied.
        base.StartCoroutine(this.DelayedInitialise());
    }

    private IEnumerator DelayedInitialise()
    {
        yield return null;
        this.m_Renderers = base.GetComponentsInChildren<Renderer>();
        this.HandleFogOfWarChanged();
    }

    private void HandleFogOfWarChanged()
    {
        // An empty or missing array makes the check do nothing, including for events that arrive
        // before the renderers are gathered.
        if (this.m_Renderers != null && this.m_Renderers.Length > 0)
        {
            // Only the object's own position is tested, so all of its renderers share one result.
            bool flag = FogOfWarManager.GetInstance().PointIsInFog(base.transform.position);
            foreach (Renderer renderer in this.m_Renderers)
            {
                if (renderer != null)
                {
                    renderer.enabled = !flag;
                }
            }
        }
    }
}
#pragma warning restore 168
#pragma warning restore 219
