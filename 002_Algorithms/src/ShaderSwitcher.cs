/*
 * Swaps the shader on a renderer's shared material to m_SwitchTo when enabled on Android with
 * m_SwitchOnAndroid set and a selected performance tier or split-screen condition matching. If a
 * swap happened, m_SwitchFrom is put back on disable. Because the shared material is edited, every
 * renderer using that material changes too.
 */
using UnityEngine;

public class ShaderSwitcher : MonoBehaviour
{
    public Shader m_SwitchFrom;
    public Shader m_SwitchTo;

    public bool m_SwitchOnIOS = false;
    public bool m_SwitchOnAndroid = false;
    public bool m_SwitchOnPC = false;
    public bool m_SwitchOnWebPlayer = false;
    public bool m_SwitchOnConsole = false;

    public bool m_SwitchOnPerfLow;
    public bool m_SwitchOnPerfStandard;
    public bool m_SwitchOnPerfHigh;
    public bool m_SwitchOnPerfUltra;

    public bool m_SwitchOnSplitScreen;

    public Renderer m_Mesh;

    private bool m_DidSwitch;

    /// <summary>
    /// Returns false when there is no GameManager instance, so split screen alone never triggers a
    /// swap in that case.
    /// </summary>
    private bool ShouldSwitchOnSplitScreen()
    {
            if (GameManager.GetInstance() != null)
            {
                return m_SwitchOnSplitScreen && GameManager.GetInstance().m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Splitscreen;
            }
        return false;
    }

    void OnEnable ()
    {
        if (m_SwitchOnAndroid && Application.platform == RuntimePlatform.Android)
        {
            // Tiers are tried from low to ultra, then split screen; the first enabled and matching
            // check swaps, and the rest are skipped.
            if (m_SwitchOnPerfLow && JALVIBEXQuality.IsLowPerformanceDevice()) { SwitchShaderNow(); }
            else if (m_SwitchOnPerfStandard && JALVIBEXQuality.IsStandardPerformanceDevice()) { SwitchShaderNow(); }
            else if (m_SwitchOnPerfHigh && JALVIBEXQuality.IsHighPerformanceDevice()) { SwitchShaderNow(); }
            else if (m_SwitchOnPerfUltra && JALVIBEXQuality.IsUltraHighPerformanceDevice()) { SwitchShaderNow(); }
            else if (ShouldSwitchOnSplitScreen()) { SwitchShaderNow(); }
        }
    }

    void OnDisable()
    {
        if(m_DidSwitch && m_Mesh != null && m_Mesh.sharedMaterial != null)
        {
            m_Mesh.sharedMaterial.shader = m_SwitchFrom;
        }
    }

    void SwitchShaderNow()
    {
        // Without an assigned renderer, the MeshRenderer on this object is used; if neither
        // exists, nothing is swapped and m_DidSwitch stays false.
        if (m_Mesh == null)
        {
            m_Mesh = gameObject.GetComponent<MeshRenderer>();
        }

        if (m_Mesh != null && m_Mesh.sharedMaterial != null)
        {
            m_DidSwitch = true;
            m_Mesh.sharedMaterial.shader = m_SwitchTo;
        }
    }
}
