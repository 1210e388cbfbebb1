/*
 * Swaps a renderer's materials between two preset arrays, flipping m_IsUsingSetA on each switch.
 * The set that was active at the first switch is remembered, so a reset can switch back to it.
 */
using UnityEngine;

public class MaterialSwitcher : MonoBehaviour
{
    [SerializeField]
    Renderer m_Renderer;
    [SerializeField]
    Material[] m_MaterialsA;
    [SerializeField]
    Material[] m_MaterialsB;
    [SerializeField]
    bool m_IsUsingSetA = true;

    bool m_SetStartingValue = false;
    bool m_StartedUsingSetA = false;

    [ContextMenu("Test Switch Materials")]
    public void SwitchMaterials()
    {
        // The starting set is captured only on the first switch. Before any switch there is
        // nothing to undo, so ResetMaterialSwitch does nothing.
        if (!m_SetStartingValue)
        {
            m_StartedUsingSetA = m_IsUsingSetA;
            m_SetStartingValue = true;
        }

        if (m_IsUsingSetA)
            m_Renderer.materials = m_MaterialsB;
        else
            m_Renderer.materials = m_MaterialsA;
        m_IsUsingSetA = !m_IsUsingSetA;
    }

    /// <summary>
    /// Function called from MainMenuManager to reset the texture switch on exit
    /// </summary>
    public void ResetMaterialSwitch()
    {
        if (m_SetStartingValue && m_IsUsingSetA != m_StartedUsingSetA)
            SwitchMaterials();
    }
}
