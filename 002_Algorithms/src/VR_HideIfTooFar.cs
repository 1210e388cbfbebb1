/*
 * Each frame, sets the parent's active state to match the global UI-enabled flag whenever they
 * differ.
 */
using UnityEngine;

public class VR_HideIfTooFar : MonoBehaviour
{
    public GameObject m_Parent;

    private void Update()
    {
        if (m_Parent.activeInHierarchy != SpecialBelvanorDisableGUI.m_UIEnabled)
        {
            m_Parent.SetActive(SpecialBelvanorDisableGUI.m_UIEnabled);
        }
    }
}
