/*
 * Teleports the player along a look line driven by controller button 7: while the button is held,
 * the line rebuilds its points each frame. On release, the line is hidden and the camera manager
 * teleports to the line's target point.
 */
using UnityEngine;


public class CommanderVRTowerSelect : MonoBehaviour
{
    GameObject m_PointingHelper;

    [HideInInspector]
    public VR_LookLine m_LookLine;

    void Start()
    {

    }

    public float m_NearDistance = 40;

    /// <summary>
    /// Select the tower that is being pointed to.
    /// </summary>
    public void SelectTower()
    {
    }

    void LateUpdate()
    {
        // Input is read only once the environment manager exists and is initialised, and never
        // with VR motion controllers.
        if (MonoBehaviourSingleton<EnvironmentManager>.Instance != null && MonoBehaviourSingleton<EnvironmentManager>.Instance.IsInitialised && !ControllerManager.IsVRMotionController)
        {
            if (MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAnyButton(7))
            {
                m_LookLine.CreatePoints();
            }
            else if (MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAnyButtonUp(7))
            {
                m_LookLine.TurnOff();

                Transform vrCamera = null;
                MonoBehaviourSingleton<UniversalVRCameraManager>.Instance.TeleportToPosition(vrCamera, m_LookLine.TargetPoint, 20);
            }
        }
    }
}
