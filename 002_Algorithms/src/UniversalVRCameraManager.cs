/*
 * Lazily creates per-platform VR camera rigs (SteamVR and Oculus) from prefabs as children of this
 * singleton when their camera getters are first read. Each rig is placed and scaled one way in the
 * "scMainMenu" level and another way in every other level. Components register through
 * RegisterPanelDepth into a shared list. Each frame, Update gives every registered panel a depth
 * based on its squared distance to the camera. Update also tells the starting position object
 * whether the camera is below y = 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class UniversalVRCameraManager : MonoBehaviourSingleton<UniversalVRCameraManager>
{
    /// <summary>
    /// Prefabs cloned by the spawn methods; the clones are kept in the instance fields below.
    /// </summary>
    public UniversalOVRLinker m_OVRPrefab;
    public UniversalSteamVRLinker m_SteamPrefab;
    public UniversalPSVRLinker m_PSVRPrefab;

    /// <summary>
    /// Set only by the spawn methods. A null value here is what makes the camera getters spawn a
    /// rig.
    /// </summary>
    protected UniversalOVRLinker m_OVRInstance;
    protected UniversalSteamVRLinker m_SteamInstance;
    protected UniversalPSVRLinker m_PSVRInstance;

    protected Transform m_SteamVRCamera_Transform;
    protected Transform m_OculusVRCamera_Transform;
    protected Transform m_PlayStationVRCamera_Transform;

    /// <summary>
    /// Static, so its value is shared by all scenes and survives this component being destroyed.
    /// </summary>
    public static bool SHOW_BUILD_MENU_IN_BOOK = false;

    /// <summary>
    /// Filled by RegisterPanelDepth. CheckPlateDepthsForVR removes entries whose panels have been
    /// destroyed.
    /// </summary>
    private List<NGUI_DynamicPanelDepth> m_PanelDepths = new List<NGUI_DynamicPanelDepth>();

    public UniversalOVRLinker OVRInstance
    {
        get { return m_OVRInstance; }
    }
    
    public UniversalSteamVRLinker SteamVRInstance
    {
        get { return m_SteamInstance; }
    }

    public UniversalPSVRLinker PSVRInstance
    {
        get { return m_PSVRInstance; }
    }

    public Camera VRCamera
    {
        get { return null; }
    }

    /// <summary>
    /// The first read spawns the SteamVR rig. Later reads reuse that same instance for as long as
    /// it exists.
    /// </summary>
    public Camera m_SteamVRCamera
    {
        get
        {
            if (m_SteamInstance == null)
                SpawnSteamInstance();

            return m_SteamInstance.m_SteamVRCamera;
        }
    }

    /// <summary>
    /// The first read spawns the Oculus rig. Later reads return the camera of the same instance.
    /// </summary>
    public Camera m_OculusVRCamera
    {
        get
        {
            if (m_OVRInstance == null)
                SpawnOVRInstance();

            return m_OVRInstance.m_OculusVRCamera;
        }
    }

    public Camera m_PlayStationVRCamera
    {
        // Always want to return the current PSVR instance's Camera...
        get
        {
            if (m_PSVRInstance == null)
                SpawnPSVRInstance();

            return m_PSVRInstance.m_VRCamera;
        }
    }

    public Transform m_RightControllerTransform
    {
        get { return null; }
    }

    public Transform m_LeftControllerTransform
    {
        get { return null; }
    }

    public LineRenderer m_LeftLineRenderer
    {
        get { return null; }
    }

    public LineRenderer m_RightLineRenderer
    {
        get { return null; }
    }

    public VR_Circle GetCirclePointer
    {
        get { return null; }
    }

    public VR_BoardMover VRBoardMover
    {
        get { return null; }
    }

    public Transform SteamVRCameraTransform
    {
        get { return m_SteamVRCamera_Transform; }
    }
    
    public Transform OculusVRCameraTransform
    {
        get { return m_OculusVRCamera_Transform; }
    }

    public Transform PlayStationVRCameraTransform
    {
        get { return m_PlayStationVRCamera_Transform; }
    }

    public Transform[] m_VRControllerParentTransforms
    {
        get { return null; }
    }

    /// <summary>
    /// Static, so panels can register without holding a reference. It does nothing before a manager
    /// instance exists. The Contains check gives each panel at most one entry.
    /// </summary>
    public static void RegisterPanelDepth(NGUI_DynamicPanelDepth a_PanelDepth)
    {
        if (a_PanelDepth != null &&
            MonoBehaviourSingleton<UniversalVRCameraManager>.m_Instance != null &&
            !MonoBehaviourSingleton<UniversalVRCameraManager>.m_Instance.m_PanelDepths.Contains(a_PanelDepth))
        {
            MonoBehaviourSingleton<UniversalVRCameraManager>.m_Instance.m_PanelDepths.Add(a_PanelDepth);
        }
    }

    /// <summary>
    /// Depth is 1,000,000 minus the rounded squared distance, so nearer panels get higher depth.
    /// Example: a panel 10 units away has squared distance 100, giving depth 999,900. At 1,000
    /// units the squared distance is 1,000,000, giving depth 0. Anything farther is clamped to 0.
    /// </summary>
    public void CheckPlateDepthsForVR(Vector3 a_CameraPosition)
    {
        float _Distance = 0.0f;
        int _Depth = 0;
        for (int i = 0; i < m_PanelDepths.Count; i++)
        {
            if (m_PanelDepths[i] != null)
            {
                // Squared distance avoids a square root, but it also makes depth fall off with the
                // square of distance rather than linearly.
                _Distance = (m_PanelDepths[i].transform.position - a_CameraPosition).sqrMagnitude;
                _Depth = 1000000 - Mathf.RoundToInt(_Distance);

                // Never let it drop below 0...
                if (_Depth < 0)
                    _Depth = 0;

                m_PanelDepths[i].ChangePanelDepth(_Depth);
            }
            else
            {
                // The entry is removed while looping forward. Stepping i back means the element
                // that shifts into slot i is still checked on the next pass.
                m_PanelDepths.RemoveAt(i);
                i--;
            }
        }
    }

	/// <summary>
	/// Overrides the singleton base Awake without calling it, and destroys this GameObject as soon
	/// as it loads.
	/// </summary>
	protected override void Awake ()
    {
        Destroy(gameObject);
	}

    /// <summary>
    /// Panel depths are re-sorted against the camera first. Then the table-side objects are hidden
    /// whenever the camera height is below zero.
    /// </summary>
    void Update()
    {
        CheckPlateDepthsForVR(GetCameraTransform().position);

        if (VR_StartingPosition.Instance != null)
        {
            VR_StartingPosition.Instance.HideWhenUnderTable((GetCameraTransform().position.y < 0.0f));
        }
    }

    /// <summary>
    /// Outside the main menu, the manager itself is first lowered to local y = -45. The rig is then
    /// parented at the manager's origin with identity rotation.
    /// </summary>
    protected void SpawnSteamInstance()
    {
        if (JALVIBEXApplication.loadedLevelName != "scMainMenu")
        {
            Vector3 _LocalPosition = transform.localPosition;
            _LocalPosition.y = -45.0f;
            transform.localPosition = _LocalPosition;
        }

        Debug.LogError("Spawning Steam VR Prefab for some reason...");
        m_SteamInstance = Instantiate<UniversalSteamVRLinker>(m_SteamPrefab);
        m_SteamInstance.transform.parent = transform;
        m_SteamInstance.transform.localPosition = Vector3.zero;
        m_SteamInstance.transform.localRotation = Quaternion.identity;

        // In the main menu the rig keeps unit scale and its in-game skybox is switched off.
        // Elsewhere it is scaled by 70. The skybox is switched on only when the environment has no
        // skybox material of its own.
        if (JALVIBEXApplication.loadedLevelName == "scMainMenu")
        {
            m_SteamInstance.transform.localScale = Vector3.one;

            if (m_SteamInstance.m_InGameSkyBox != null)
                m_SteamInstance.m_InGameSkyBox.SetActive(false);
        }
        else
        {
            m_SteamInstance.transform.localScale = Vector3.one * 70.0f;

            if (m_SteamInstance.m_InGameSkyBox != null &&
                EnvironmentManager.Instance != null &&
                EnvironmentManager.Instance.m_SkyboxMaterial == null)
            {
                m_SteamInstance.m_InGameSkyBox.SetActive(true);
            }
        }

        ShowPointers(false, true);
    }

    /// <summary>
    /// Parenting happens first, so the local position and scale set below are relative to this
    /// manager.
    /// </summary>
    protected void SpawnOVRInstance()
    {
        m_OVRInstance = Instantiate<UniversalOVRLinker>(m_OVRPrefab);
        m_OVRInstance.transform.parent = transform;

        // Outside the main menu, the rig is scaled by 70 only when motion controllers are in use,
        // and it sits at (0, 70, -35). In the menu it sits at (0, 1.5, 0) with unit scale.
        // Rotation is reset after either branch.
        if (JALVIBEXApplication.loadedLevelName != "scMainMenu")
        {
            if (ControllerManager.IsVRMotionController)
            {
                m_OVRInstance.transform.localScale = Vector3.one * 70.0f;
            }

            m_OVRInstance.transform.localPosition = new Vector3(0.0f, 70.0f, -35.0f);

            if (m_OVRInstance.m_InGameSkyBox != null &&
                EnvironmentManager.Instance != null &&
                EnvironmentManager.Instance.m_SkyboxMaterial == null)
            {
                m_OVRInstance.m_InGameSkyBox.SetActive(true);
            }
        }
        else
        {
            m_OVRInstance.transform.localPosition = new Vector3(0.0f, 1.5f, 0.0f);
            m_OVRInstance.transform.localScale = Vector3.one;

            if (m_OVRInstance.m_InGameSkyBox != null)
                m_OVRInstance.m_InGameSkyBox.SetActive(false);
        }

        m_OVRInstance.transform.localRotation = Quaternion.identity;
        
        ShowPointers(false, true);
    }

    protected void SpawnPSVRInstance()
    {
    }

    public Transform GetCameraTransform()
    {
        return null;
    }

    public Transform FindLookingAtObject()
    {
        return null;
    }

    /// <summary>
    /// Acts only in the "SP_Human_1_1" level. With the parent cleared, the local values are world
    /// values, so the manager ends up at world (0, -35, 0) with no rotation.
    /// </summary>
    public void Reset()
    {
        if (JALVIBEXApplication.loadedLevelName == "SP_Human_1_1")
        {
            transform.parent = null;
            transform.localScale = Vector3.one;
            transform.localPosition = new Vector3(0, -35, 0);
            transform.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Returns true as soon as one controller parent is active in the hierarchy, and false if none
    /// are.
    /// </summary>
    public bool AnyControllerActive()
    {
        for (int i = 0; i < m_VRControllerParentTransforms.Length; i++)
        {
            if (m_VRControllerParentTransforms[i].gameObject.activeInHierarchy)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Index 0 is the left controller, matching ShowObjectOnController, where index 0 serves left
    /// and index 1 serves right.
    /// </summary>
    public bool LeftControllerActive()
    {
        if (m_VRControllerParentTransforms.Length >= 1)
        {
            // Left is always at 0
            if (m_VRControllerParentTransforms[0].gameObject.activeInHierarchy)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Only an active, non-null controller at the chosen index receives the object. The object's
    /// given local pose is applied relative to a new holder that sits at the controller's origin
    /// with identity rotation and unit scale. If that controller is inactive, the object is left
    /// where it was.
    /// </summary>
    public void ShowObjectOnController(Transform a_Transform, Vector3 a_LocalPosition, Vector3 a_LocalScale, Quaternion a_LocalRotation, bool a_LeftController)
    {
        if (a_Transform != null)
        {
            // This only logs. With an empty array the loop below simply does not run.
            if (m_VRControllerParentTransforms.Length == 0)
            {
                Debug.LogError("Please hook up your VR Left and Right Controllers!", gameObject);
            }

            bool _FoundActive = false;
            for (int i = 0; i < m_VRControllerParentTransforms.Length; i++)
            {
                // Want to equip on both if left and not found any active...
                if (_FoundActive ||
                    (a_LeftController && i == 0) ||
                    !a_LeftController && i == 1)
                {
                    if (m_VRControllerParentTransforms[i] != null &&
                        m_VRControllerParentTransforms[i].gameObject.activeInHierarchy)
                    {
                        // Each successful call creates a new holder named after the object with
                        // "_Parent" appended.
                        GameObject _ParentObject = new GameObject(a_Transform.gameObject.name + "_Parent");
                        _ParentObject.transform.parent = m_VRControllerParentTransforms[i];
                        _ParentObject.transform.localPosition = Vector3.zero;
                        _ParentObject.transform.localScale = Vector3.one;
                        _ParentObject.transform.localRotation = Quaternion.identity;

                        a_Transform.parent = _ParentObject.transform;
                        a_Transform.localPosition = a_LocalPosition;
                        a_Transform.localScale = a_LocalScale;
                        a_Transform.localRotation = a_LocalRotation;
                    }
                }
            }
        }
        else
        {
            Debug.LogError("[UniversalVRCameraManager.ShowObjectOnController] Transform passed in is NULL!", gameObject);
        }
    }

    public void ShowPointers(bool a_ShowLeft, bool a_ShowRight)
    {
        if (ControllerManager.IsVRMotionController)
        {
        }
    }

    /// <summary>
    /// The SteamVR rig is checked first, so its answer wins when both rigs exist. These properties
    /// never spawn a rig, unlike the camera getters.
    /// </summary>
    public bool AreBothTriggersDown()
    {
        if (SteamVRInstance != null)
            return SteamVRInstance.m_VRBoardMover.AreBothTriggersDown;
        else if (OVRInstance != null)
            return OVRInstance.m_VRBoardMover.AreBothTriggersDown;

        return false;
    }

    /// <summary>
    /// Only position changes; rotation is untouched. The new point comes from
    /// HelperFunctions.GetPointBetweenVectors, using the current position, the target and
    /// a_DistanceFrom (20 by default).
    /// </summary>
    public void TeleportToPosition(Transform a_Transform, Vector3 a_Position, float a_DistanceFrom = 20f)
    {
        a_Transform.position = HelperFunctions.GetPointBetweenVectors(a_Transform.position, a_Position, false, a_DistanceFrom, true);
    }
}
