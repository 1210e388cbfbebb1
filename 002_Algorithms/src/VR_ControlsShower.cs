/*
 * Keeps three groups of objects in step with the VR shoot mode. It shows only the group that
 * matches the current mode, both when enabled and whenever the setting changes.
 */
using UnityEngine;

public class VR_ControlsShower : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_ShootMode1;

    [SerializeField]
    private GameObject[] m_ShootMode2;

    [SerializeField]
    private GameObject[] m_ShootMode3;

    private void OnEnable()
    {
        // Subscribes before applying the current value, so a change made while enabled is not
        // missed.
        UserSettings.OnVRControlTypeChanged += Recheck;

        Recheck(UserSettings.VRControlType);
    }

    private void OnDisable()
    {
        // Unsubscribing here stops a disabled object from reacting to the static settings event.
        UserSettings.OnVRControlTypeChanged -= Recheck;
    }

    /// <summary>
    /// Any other mode leaves all three groups hidden.
    /// </summary>
    private void Recheck(VR_Circle.VRShootMode a_Mode)
    {
        SetObjectsActive(m_ShootMode1, a_Mode == VR_Circle.VRShootMode.MODE_DEFAULT);
        SetObjectsActive(m_ShootMode2, a_Mode == VR_Circle.VRShootMode.MODE_2);
        SetObjectsActive(m_ShootMode3, a_Mode == VR_Circle.VRShootMode.MODE_3);
    }

    private void SetObjectsActive(GameObject[] a_GameObjects, bool a_Active)
    {
        if (a_GameObjects != null)
        {
            for (int i = 0; i < a_GameObjects.Length; i++)
            {
                // Null entries in the array are skipped.
                if (a_GameObjects[i] != null)
                {
                    a_GameObjects[i].SetActive(a_Active);
                }
            }
        }
    }
}
