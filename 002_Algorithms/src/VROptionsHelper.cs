/*
 * Persistent singleton holding VR option values: build-menu location, turn indication (default
 * All) and GUI selection method (default Eyes).
 */
using UnityEngine;

public class VROptionsHelper : MonoBehaviourSingletonPersistent<VROptionsHelper>
{
    public VRBuildMenuShowLocation m_VRBuildMenuShowLocation;
    public VRTurnIndication m_VRTurnIndication = VRTurnIndication.All;
    public VRGUISelectionMethod m_VRGUISelectionMethod = VRGUISelectionMethod.Eyes;

    public void Recheck()
    {
    }
}
