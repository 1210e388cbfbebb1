/*
 * Drives a player's strategy camera. A rig transform (thisT) pans and rotates and is kept inside a
 * square. It carries a child Camera whose distance to the ground is kept near currZoom by raycasts
 * against the Ground layer. Controller input arrives through InputUpdate and mouse input through
 * MouseRotate and MousePan, while touch, following, resetting and zoom correction run in Update.
 * Two coroutines started in OnEnable run beside Update: TrackBackCoroutine glides the rig to a
 * tower or projectile and clears the static s_ControlActive meanwhile, which halts the rest of
 * Update for every instance, and HighlightNearestTower picks the tower to highlight and clears
 * m_CameraDirty. Yaw and pitch pass between the rotation methods through m_LastX and m_LastY, and
 * the reset preset is chosen from values kept in SecurePlayerPrefs.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class CameraControl : MonoBehaviour
{

    #region Variables

    /// <summary>
    /// When true, OnEnable does not start HighlightNearestTower, and Update leaves the
    /// nearest-tower particle object's active state alone.
    /// </summary>
    public bool m_isDemoSceneOnly = false;
    /// <summary>
    /// Screen position where the right mouse drag began. MouseRotate measures the drag from here;
    /// RotateCamera sets it to 0 on every call.
    /// </summary>
    private float initialMousePosX;
    private float initialMousePosY;
    /// <summary>
    /// Yaw (initialRotX) and pitch (initialRotY) at the start of a rotation. MouseRotate sets them
    /// on the press, RotateCamera sets them from m_LastX and m_LastY on every call, and both shift
    /// initialRotY when pitch hits a limit.
    /// </summary>
    private float initialRotX;
    private float initialRotY;

    /// <summary>
    /// Base pan rate, multiplied by deltaT, the input axis and the platform pan factor in PanCamera
    /// and MousePan, and scaled by the zoom ratio when m_ScaledPanning is on.
    /// </summary>
    public float panSpeed = 100.0f;
    public float zoomSpeed = 5.0f;

    public float panSpeedMobile = 5.0f;

    public bool enableMousePanning = true;
    public bool enableMouseRotate = true;
    public bool enableKeyPanning = true;

    /// <summary>
    /// Width in pixels of the screen-edge band in MousePan. A cursor inside the band pans at 1x
    /// speed, and a cursor exactly on the edge coordinate pans at 3x.
    /// </summary>
    public int mousePanningZoneWidth = 10;

    public bool iOSEnablePan = true;
    /// <summary>
    /// Smoothed pinch rate in pixels, eased toward the frame's change in finger separation and
    /// decayed every frame. Its sign picks zoom in or out.
    /// </summary>
    private float touchZoomSpeed;

    public bool iOSEnableZoom = true;
    public bool iOSEnableRotate = false;

    public float rotationSpeed = 1.0f;

    public float rotationSpeedMobile = 1.0f;

    public float rotationSpeedController = 1.5f;

    private float realXd;
    private float realZd;
    /// <summary>
    /// Frame time with a cap, shared by panning, zooming and the gameplay reset coroutine.
    /// InputUpdate caps it at 0.125 s and Update at 0.05 s, so whichever ran last sets the value
    /// the other methods read.
    /// </summary>
    private float deltaT;

    /// <summary>
    /// camTransform is the child camera and moves along its own forward axis for zoom. thisT is the
    /// rig itself and carries panning and rotation.
    /// </summary>
    private Transform camTransform;
    private Transform thisT;
    private Camera m_Camera;

    /// <summary>
    /// Square the rig's x and z are pulled back into by InputUpdate. Start and every reset
    /// overwrite these with plus or minus ScreenManager.m_Instance.m_CameraClampRange, so the
    /// inspector values last only until Start.
    /// </summary>
    public float minPosX = -10.0f;
    public float maxPosX = 10.0f;
    public float minPosZ = -10.0f;
    public float maxPosZ = 10.0f;

    //These are here to not change the behaviour of all scenes at once (our scenes have different heights)
    public float realMinRadius = 15.0f;
    public float realMaxRadius = 50.0f;

    /// <summary>
    /// Lower bound for currZoom. Awake copies it from realMinRadius and Start raises it to at least
    /// 1.
    /// </summary>
    private float minRadius = 8.0f;
    /// <summary>
    /// Upper bound for currZoom. Awake copies it from realMaxRadius, and Start then sets currZoom
    /// to it, so play begins fully zoomed out.
    /// </summary>
    public float maxRadius = 30.0f;
    /// <summary>
    /// Target distance from the camera to the ground point straight ahead. ZoomCamera clamps it to
    /// [minRadius, maxRadius], while cinematics, LoadSettings and touch zoom assign it directly.
    /// </summary>
    private float currZoom;
    /// <summary>
    /// Ground distance measured by the raycast in Update. It decides when zoom correction stops and
    /// is what SerializeCamera writes out.
    /// </summary>
    private float actualZoom;
    /// <summary>
    /// Keeps Update easing the camera toward currZoom on frames when m_CameraDirty is false. It
    /// turns off once the rounded measured distance equals the rounded target.
    /// </summary>
    private bool m_AdjustingZoom;

    /// <summary>
    /// Pitch limits in degrees for every rotation path. Start forces the minimum to at least 10 and
    /// the maximum to at most 89.
    /// </summary>
    public float minRotateAngle = 10.0f;
    public float maxRotateAngle = 89.0f;

    private float midPosX;
    private float midPosZ;
    private Vector3 midPos;

    /// <summary>
    /// Camera-to-rig distance measured in Awake. Scaled panning divides by it, so it must be
    /// non-zero when m_ScaledPanning is on.
    /// </summary>
    public float m_OriginalZoom;

    public bool m_useMacStyleTriggers = false;

    /// <summary>
    /// With m_ScaledPanning on, PanCamera multiplies speed by currZoom / m_OriginalZoom *
    /// m_ZoomFactorMult. For example, an original distance of 20, a current zoom of 10 and a
    /// multiplier of 1 give half speed.
    /// </summary>
    public float m_ZoomFactorMult = 1.0f;
    public bool m_ScaledPanning = false; //Enable/disable for different areas.

    /// <summary>
    /// Child index under TowersParent of the tower GetNextTower chose last. The next search starts
    /// one step after it.
    /// </summary>
    protected int m_CurrentTowerNodeIndex = 0;

    public bool m_useGamePad = true;

    /// <summary>
    /// Prefab instantiated once in Awake. The instance is moved onto the highlighted tower and
    /// shown or hidden by Update and DoHighlightTower.
    /// </summary>
    public GameObject m_ParticlesNearestTower;
    public Transform m_CurrentParticlesNearestTower;
    public GameObject m_CurrentParticlesNearestTowerGO;
    public NearestParticleManager m_ParticleManager;

    public int m_CameraID;

    public TowerNode m_CurrentlySelectedNode;
    public TowerNode_Flinger m_CurrentlyHighlightedNode;
    /// <summary>
    /// Yaw (m_LastX) and pitch (m_LastY) in degrees that RotateCamera starts from. Every rotation,
    /// the end of a reset and the end of a tracking run refresh them from the rig's Euler angles.
    /// </summary>
    protected float m_LastX = 45;
    protected float m_LastY = 45;

    /// <summary>
    /// Running totals for input statistics. Pan adds the squared length of each step, zoom adds the
    /// absolute change in currZoom during touch zoom, and rotate adds the absolute pitch change
    /// (yaw change for touch rotation).
    /// </summary>
    private float _zoomTotalMovement;
    private Vector3 lastTouchPos = new Vector3(9999, 9999, 9999);
    private Vector3 moveDir = Vector3.zero;
    public float ZoomTotalMovement { get { return _zoomTotalMovement; } }
    public float PanTotalMovement { get { return _panTotalMovement; } }
    public float RotateTotalMovement { get { return _rotateTotalMovement; } }
    public PlayerUIManager m_UIManager;
    /// <summary>
    /// Squared arrival radius for TrackBackCoroutine. 0.05 means the rig must be within about 0.22
    /// units of the target.
    /// </summary>
    public float m_PanArrivalDistanceSqr = 0.05f;
    /// <summary>
    /// Lerp rate for tracking, set by each TrackBackToTower call. It also sets the give-up time of
    /// 6 / speed seconds, capped at 3 s; for example, speed 10 gives 0.6 s.
    /// </summary>
    public float TRACKING_SPEED = 2.0f;
    public Transform m_TowerContainer;
    public GhostEffect m_GhostEffect;


    private float _panTotalMovement;
    private float _rotateTotalMovement;
    /// <summary>
    /// NaN until the first rotation, so the first sample adds nothing to _rotateTotalMovement.
    /// </summary>
    private float _LastRotationValueY = float.NaN;
    /// <summary>
    /// Isometric preset, the default target of _ResetCamera: rig position, camera local position
    /// and rig rotation, applied together.
    /// </summary>
    public Vector3 m_ISOResetThisPosition = new Vector3(1, 0, 0);
    public Vector3 m_ISOResetCamPosition = new Vector3(0, 0, -12.18017f);
    public Quaternion m_ISOResetThisRotation = new Quaternion(-0.4055801f, 0.5792277f, -0.4055799f, -0.579228f);

    /// <summary>
    /// Top-down preset, used when the saved reset choice is TopDown.
    /// </summary>
    public Vector3 m_TopResetThisPosition = new Vector3(1, 0, 0);
    public Vector3 m_TopResetCamPosition = new Vector3(0, 0, -12.18017f);
    public Quaternion m_TopResetThisRotation = new Quaternion(-0.5000002f, 0.4999999f, -0.4999999f, -0.5000001f);

    /// <summary>
    /// Pose at the moment a reset began, paired with the target pose below. Update interpolates
    /// between the two over m_ResetDuration.
    /// </summary>
    private Vector3 m_ThisTFromPosition;
    private Vector3 m_CamFromPosition;
    private Quaternion m_ThisTFromRotation;
    private Vector3 m_ThisTResetPosition;
    private Vector3 m_CamResetPosition;
    private Quaternion m_ThisTResetRotation;

    /// <summary>
    /// When false, Update returns at once, so following, zoom correction, resets and touch input
    /// all stop.
    /// </summary>
    public bool m_DoUpdate = true;

    public float m_ResetDuration = 1.0f;

    /// <summary>
    /// Tracking state for TrackBackCoroutine. m_TargetChanged starts or restarts a run, m_Tracking
    /// keeps it going, and m_CameraDirty asks Update to correct zoom and HighlightNearestTower to
    /// refresh the highlight.
    /// </summary>
    public Transform m_TrackBackTarget;
    public bool m_Tracking = false;
    private bool m_TargetChanged;
    public bool m_CameraDirty = false;

    public bool showGizmo = true;

    /// <summary>
    /// ZoomCamera negates its input unless this is set, so by default a positive input moves the
    /// camera closer.
    /// </summary>
    public bool m_ZoomInverted = false;

    /// <summary>
    /// Key prefixes for the custom reset pose. Each key is completed with the loaded level's name
    /// and an axis suffix.
    /// </summary>
    private const string PLAYER_PREFS_CUSTOM_THIS_POSITION = "PprefsCustomCameraThisPos";
    private const string PLAYER_PREFS_CUSTOM_CAM_POSITION = "PprefsCustomCameraCamPos";
    private const string PLAYER_PREFS_CUSTOM_THIS_ROTATION = "PprefsCustomCameraThisRot";

    /// <summary>
    /// Local camera position that ResetToGameplayPosition eases toward after a cinematic.
    /// </summary>
    private Vector3 m_ResetCamPos = new Vector3(0, 0, -20);

    /// <summary>
    /// Limits for SelectTowerFromJoystick: the starting best squared distance and the angle margin
    /// in degrees that lets a far tower win.
    /// </summary>
    private float m_MinimumSqrDist = 700;
    private int m_MinimumAngle = 30;

    public Transform m_CampaignTrackTarget;
    public bool m_DoingCinematic;
    private float m_CinematicDuration;
    /// <summary>
    /// Seconds a follow must last before CancelFollowTarget lets input break it, so a pan or pause
    /// within 0.3 s of SetFollowTarget is ignored.
    /// </summary>
    private const float UNFOLLOW_TIME = 0.3f;

    private Transform m_FollowTarget;
    private float m_FollowCancelTimer;

    private Color32 m_LastTowerHighlightColour;

    /// <summary>
    /// Settings for LerpToObject: the exponential rate, the per-second progress of the timed mode,
    /// the zoom rate, the final zoom as a fraction from minRadius to maxRadius, and the squared
    /// arrival distance.
    /// </summary>
    public float m_AutoMoveLerpAmount = 4.0f;
    public float m_AutoMovePanAmount = 0.15f;
    public float m_ZoomInSpeed = 1.0f;
    public float m_FinalZoomInPercentage = 0.2f;
    public float m_ArrivalDistanceToTarget = 0.5f;
    public CutsceneHelper m_CutsceneHelper;
    public CameraShake m_CameraShake;

    /// <summary>
    /// Real time of the previous release of the easy-action button. Two releases within 0.35 s send
    /// the camera back to the first tower.
    /// </summary>
    private float m_LastEasyButtonReleaseTime;

    /// <summary>
    /// Touch mode: 0 with no touches, 1 while one finger pans, 2 once two fingers were down.
    /// One-finger panning stays off after a pinch until every finger is lifted.
    /// </summary>
    private int inputMode;
    /// <summary>
    /// The same transform as thisT, but cached in Start rather than Awake, so methods that use it
    /// must not run before Start.
    /// </summary>
    private Transform m_Transform;

    public Camera CameraComponent
    {
        get { return m_Camera; }
    }

    /// <summary>
    /// Returns the target distance, not the measured one.
    /// </summary>
    public float GetCurrZoom()
    {
        return currZoom;
    }

    /// <summary>
    /// Time since the reset began; Update divides it by m_ResetDuration to get the interpolation
    /// factor.
    /// </summary>
    private float m_ResetTimeElapsed;
    private bool m_ResettingCamera;
    /// <summary>
    /// Static, so it is shared by every camera. TrackBackCoroutine clears it while tracking, and
    /// Update then skips resets and touch input.
    /// </summary>
    public static bool s_ControlActive = true;

    #endregion // Variables

    #region PlayerSettings

    public bool HasCustomPositionSet
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Missing keys read as 0. Each level keeps its own saved pose because the key includes the
    /// level name.
    /// </summary>
    public Vector3 m_CustomResetThisPosition
    {
        get
        {
            string _ThisPositionKey = PLAYER_PREFS_CUSTOM_THIS_POSITION + JALVIBEXApplication.loadedLevelName;
            return new Vector3(
                SecurePlayerPrefs.GetFloat(_ThisPositionKey + "_X", 0),
                SecurePlayerPrefs.GetFloat(_ThisPositionKey + "_Y", 0),
                SecurePlayerPrefs.GetFloat(_ThisPositionKey + "_Z", 0)
            );
        }
        set
        {
            string _ThisPositionKey = PLAYER_PREFS_CUSTOM_THIS_POSITION + JALVIBEXApplication.loadedLevelName;
            SecurePlayerPrefs.SetFloat(_ThisPositionKey + "_X", value.x);
            SecurePlayerPrefs.SetFloat(_ThisPositionKey + "_Y", value.y);
            SecurePlayerPrefs.SetFloat(_ThisPositionKey + "_Z", value.z);
        }
    }

    public Vector3 m_CustomResetCamPosition
    {
        get
        {
            string _ThisPositionKey = PLAYER_PREFS_CUSTOM_CAM_POSITION + JALVIBEXApplication.loadedLevelName;
            return new Vector3(
                (float)SecurePlayerPrefs.GetFloat(_ThisPositionKey + "_X", 0),
                (float)SecurePlayerPrefs.GetFloat(_ThisPositionKey + "_Y", 0),
                (float)SecurePlayerPrefs.GetFloat(_ThisPositionKey + "_Z", 0)
            );
        }
        set
        {
            string _ThisPositionKey = PLAYER_PREFS_CUSTOM_CAM_POSITION + JALVIBEXApplication.loadedLevelName;
            SecurePlayerPrefs.SetFloat(_ThisPositionKey + "_X", value.x);
            SecurePlayerPrefs.SetFloat(_ThisPositionKey + "_Y", value.y);
            SecurePlayerPrefs.SetFloat(_ThisPositionKey + "_Z", value.z);
        }
    }

    /// <summary>
    /// Stores the quaternion's four components under separate keys with the same per-level naming.
    /// </summary>
    public Quaternion m_CustomResetThisRotation
    {
        get
        {
            string _ThisPositionKey = PLAYER_PREFS_CUSTOM_THIS_ROTATION + JALVIBEXApplication.loadedLevelName;
            return new Quaternion(
                SecurePlayerPrefs.GetFloat(_ThisPositionKey + "_X", 0),
                SecurePlayerPrefs.GetFloat(_ThisPositionKey + "_Y", 0),
                SecurePlayerPrefs.GetFloat(_ThisPositionKey + "_Z", 0),
                SecurePlayerPrefs.GetFloat(_ThisPositionKey + "_W", 0)
            );
        }
        set
        {
            string _ThisPositionKey = PLAYER_PREFS_CUSTOM_THIS_ROTATION + JALVIBEXApplication.loadedLevelName;
            SecurePlayerPrefs.SetFloat(_ThisPositionKey + "_X", value.x);
            SecurePlayerPrefs.SetFloat(_ThisPositionKey + "_Y", value.y);
            SecurePlayerPrefs.SetFloat(_ThisPositionKey + "_Z", value.z);
            SecurePlayerPrefs.SetFloat(_ThisPositionKey + "_W", value.w);
        }
    }
    /// <param name="a_Enabled">If true, will apply ghost mode, else will disable ghost mode.</param>
    public void ToggleGhostMode(bool a_Enabled)
    {
        m_GhostEffect.ToggleGhostMode(a_Enabled);
    }

    private const string CAMERA_RESET_PLAYER_PREFS_KEY = "CameraResetPositionPprefs";
    /// <summary>
    /// Stored as an int, so the enum's numeric values are what is saved. The setter writes the
    /// choice, saves the current pose first when the choice is PlayerSet, then starts a reset
    /// toward the chosen preset.
    /// </summary>
    public CameraResetPosition m_CameraResetPosition
    {
        get
        {
            return (CameraResetPosition)SecurePlayerPrefs.GetInt(CAMERA_RESET_PLAYER_PREFS_KEY, 0);
        }
        set
        {
            SecurePlayerPrefs.SetInt(CAMERA_RESET_PLAYER_PREFS_KEY, (int)value);

            //When we are setting the pref for PlayerSet, save the current transform values.
            if (value == CameraResetPosition.PlayerSet)
            {
                m_CustomResetThisPosition = thisT.position;
                m_CustomResetThisRotation = thisT.rotation;
                m_CustomResetCamPosition = camTransform.localPosition;
            }

            ResetCamera();
        }
    }

    /// <summary>
    /// Values are saved as ints by m_CameraResetPosition, so reordering or inserting members
    /// changes what saved choices mean.
    /// </summary>
    public enum CameraResetPosition
    {
        Isometric = 0,
        TopDown,
        PlayerSet
    }

    private const string CAMERA_RESET_POSITION_PLAYER_PREFS_KEY = "CameraResetPosPlayerSetPPrefs";
    public static Vector3 ThisTResetPosition
    {
        get
        {
            return Vector3.zero;
        }
        set
        {
        }
    }

    public static Vector3 CamResetPosition
    {
        get
        {
            return Vector3.zero;
        }
        set
        {
        }
    }

    public static Quaternion ThisTResetRotation
    {
        get
        {
            return Quaternion.identity;
        }
        set
        {
        }
    }

    public static bool HasSetResetPositions
    {
        get
        {
            return SecurePlayerPrefs.HasKey(CAMERA_RESET_PLAYER_PREFS_KEY + "ThisPos");
        }
    }

    #endregion //PlayerSettings

    #region Core
    /// <summary>
    /// The coroutine loops test enabled and end when it is false. OnEnable starts new ones when the
    /// component is turned back on.
    /// </summary>
    private void ToggleActive()
    {
        enabled = !enabled;
    }

    /// <summary>
    /// Fills any missing references, caches the rig and camera, records the starting zoom, and
    /// creates the highlight particles parked out of sight. A missing m_UIManager is looked up on
    /// the parent, which must exist.
    /// </summary>
    void Awake()
    {
        if (FlingProjectile.m_TowersParent == null)
        {
            FlingProjectile.m_TowersParent = GameObject.Find("TowersParent");
        }
        if (m_GhostEffect == null)
        {
            m_GhostEffect = this.gameObject.GetComponentInChildren<GhostEffect>();
        }
        if (m_UIManager == null)
        {
            m_UIManager = transform.parent.gameObject.GetComponent<PlayerUIManager>();
        }

        thisT = transform;
        m_Camera = GetComponentInChildren<Camera>();
        camTransform = m_Camera.transform;

        // The rig's starting x and z are taken as the mid position of the play area.
        midPosX = thisT.position.x;
        midPosZ = thisT.position.z;

        midPos = new Vector3(midPosX, 0, midPosZ);

        realXd = Mathf.Abs(maxPosX - midPosX);
        realZd = Mathf.Abs(maxPosZ - midPosZ);

        minRadius = realMinRadius;
        maxRadius = realMaxRadius;

        //Get the original camera zoom and store
        if (camTransform != null && thisT != null)
        {
            m_OriginalZoom = Vector3.Distance(camTransform.position, thisT.position);
            currZoom = m_OriginalZoom;
        }

        // Requires m_ParticlesNearestTower to be assigned. The instance starts inactive, at y
        // -100, until a tower is highlighted.
        m_CurrentParticlesNearestTowerGO = Instantiate(m_ParticlesNearestTower, Vector3.zero, Quaternion.identity) as GameObject;
        m_ParticleManager = m_CurrentParticlesNearestTowerGO.GetComponent<NearestParticleManager>();
        m_CurrentParticlesNearestTowerGO.SetActive(false);
        m_CurrentParticlesNearestTower = m_CurrentParticlesNearestTowerGO.transform;
        m_CurrentParticlesNearestTower.position = new Vector3(0, -100, 0);
    }

    // Use this for initialization
    void Start()
    {

        // Clamps the pitch limits to [10, 89].
        minRotateAngle = Mathf.Max(10, minRotateAngle);
        maxRotateAngle = Mathf.Min(89, maxRotateAngle);

        minRadius = Mathf.Max(1, minRadius);

        m_Transform = transform;
        // Overrides the m_OriginalZoom value Awake gave currZoom, so the first zoom correction
        // aims at maxRadius.
        currZoom = maxRadius;

        //Setting clamp values
        maxPosX = ScreenManager.m_Instance.m_CameraClampRange;
        minPosX = -maxPosX;

        maxPosZ = maxPosX;
        minPosZ = -maxPosX;
    }

    /// <summary>
    /// When IsRunningPSVR is true, neither coroutine starts, so tracking and highlighting do not
    /// run for this enable.
    /// </summary>
    void OnEnable()
    {
        if (!HelperFunctions.IsRunningPSVR)
        {
            m_Tracking = false;
            m_DoingCinematic = false;

            StartCoroutine(TrackBackCoroutine());
            if (!m_isDemoSceneOnly)
            {
                StartCoroutine(HighlightNearestTower());
            }
        }
    }

    /// <summary>
    /// Called from outside with every controller each frame. Input is ignored during cinematics,
    /// dialogue or the intro. A pause press deselects the tower, then sticks and triggers rotate,
    /// pan and zoom, shoulder and bracket buttons move between towers, and finally the rig is eased
    /// back inside the clamp square.
    /// </summary>
    public void InputUpdate(System.Collections.Generic.List<Controller> a_Controllers)
    {
        m_isAiming = ScreenManager.m_Instance.getGUIManager(m_CameraID).m_BuildMenu.m_isAiming;
        if (m_DoingCinematic || DialogueManager.InDialogue || CutsceneHelper.m_InIntroCinematic)
        {
            return;
        }
        if (!m_UIManager.m_InputLocked && !GameManager.IsGamePaused())
        {
            for (int i = 0; i < a_Controllers.Count; i++)
            {
                // While following, the pause press first tries to cancel the follow. A follow
                // younger than UNFOLLOW_TIME makes the continue skip the deselect for this
                // controller.
                if (a_Controllers[i].GetButtonDown(Controller.m_PauseButton) && !m_isAiming)
                {
                    if (m_FollowTarget != null)
                    {
                        if (!CancelFollowTarget())
                        {
                            continue;
                        }
                    }
                    DeselectTower();

                }
            }
        }

        if (!m_UIManager.m_MovementLock.Locked && !GameManager.IsGamePaused())
        {
            // Caps a slow frame at 0.125 s, so a 0.5 s hitch moves the camera as if only 0.125 s
            // had passed.
            deltaT = Mathf.Min(Time.deltaTime, 0.125f);

            for (int i = 0; i < a_Controllers.Count; i++)
            {
                // Holding the easy-action button reserves the stick for tower selection, so
                // panning is skipped for this controller.
                bool _DoButtonActionsThisFrame = true;
                if (a_Controllers[i].GetButton(Controller.m_CameraEasyActionButton))
                {
                    _DoButtonActionsThisFrame = false;
                }

                float _Horizontal = a_Controllers[i].GetAxis(Controller.m_HorizontalAxis);
                float _Vertical = a_Controllers[i].GetAxis(Controller.m_VerticalAxis);
                Vector2 _JoyStickVector = new Vector2(_Horizontal, _Vertical);

                //PSVR should have no camera controls
                if (a_Controllers[i] is KeyboardMouseController)
                {
                    if (!HelperFunctions.IsRunningPSVR)
                    {
                        // Keyboard rotation is three times the controller rate for the same axis
                        // value.
                        if (a_Controllers[i].GetAxis(Controller.m_CameraHorizontalAxis) != 0)
                        {
                            RotateCamera(a_Controllers[i].GetAxis(Controller.m_CameraHorizontalAxis) * 3.0f, 0);
                        }
                        bool _GUIInFocus = m_UIManager.m_GUIScreen.m_ScreenHasFocus;
                        if (!_GUIInFocus)
                        {
                            if (_DoButtonActionsThisFrame)
                            {
                                if (_Horizontal != 0 || _Vertical != 0)
                                {
                                    // Panning only happens once any follow has been cancelled. A
                                    // follow younger than UNFOLLOW_TIME keeps the camera on its
                                    // target.
                                    if (m_FollowTarget == null || CancelFollowTarget())
                                    {
                                        PanCamera(_Horizontal * 3, _Vertical * 3);
                                        m_CameraDirty = true;
                                    }
                                }
                            }
                        }
                        ZoomCamera(CalcControllerZoom(a_Controllers[i]));
                    }
                }
                else //Controller
                {
                    if (!HelperFunctions.IsRunningPSVR)
                    {
                        if (a_Controllers[i].GetAxis(Controller.m_CameraHorizontalAxis) != 0)
                        {
                            RotateCamera(a_Controllers[i].GetAxis(Controller.m_CameraHorizontalAxis), 0);
                        }

                        // Unlike keyboard input, a controller also cannot pan while a tracking run
                        // is in progress.
                        if (!m_Tracking && !m_UIManager.m_GUIScreen.m_ScreenHasFocus && _DoButtonActionsThisFrame)
                        {
                            if (_Horizontal != 0 || _Vertical != 0)
                            {
                                if (m_FollowTarget == null || CancelFollowTarget())
                                {
                                    PanCamera(_Horizontal, _Vertical);
                                    m_CameraDirty = true;
                                }
                            }
                        }
                        ZoomCamera(CalcControllerZoom(a_Controllers[i]));
                    }
                }

                //TowerSelect
                if (!HelperFunctions.IsRunningPSVR)
                {
                    // A squared stick length above 0.96 means the stick is pushed past about 0.98
                    // of full deflection, so only a firm flick picks a tower.
                    if (a_Controllers[i].GetButton(Controller.m_CameraEasyActionButton) && !m_isAiming && _JoyStickVector.sqrMagnitude > 0.96f)
                    {
                        SelectTowerFromJoystick(_Horizontal, _Vertical);
                    }
                    else
                    {
                        // The else-if chain allows at most one depth or sibling jump per
                        // controller per frame, in this order of precedence.
                        if (a_Controllers[i].GetButtonDown(Controller.m_LeftBracketShoulderButton) && !m_isAiming)
                        {
                            ChangeTowerDepth(true);
                        }
                        else if (a_Controllers[i].GetButtonDown(Controller.m_RightBracketShoulderButton) && !m_isAiming)
                        {
                            ChangeTowerDepth(false);
                        }
                        else if (a_Controllers[i].GetButtonDown(Controller.m_RightShoulderButton) && !m_isAiming)
                        {
                            SameDepthIncrement(true);
                        }
                        else if (a_Controllers[i].GetButtonDown(Controller.m_LeftShoulderButton) && !m_isAiming)
                        {
                            SameDepthIncrement(false);
                        }
                    }

                    // Every release updates the timestamp, so a double tap needs two releases
                    // within 0.35 s and at least one tower owned by the player.
                    if (a_Controllers[i].GetButtonUp(Controller.m_CameraEasyActionButton))
                    {
                        if (m_UIManager.m_Player.m_Towers != null && m_UIManager.m_Player.m_Towers.Count > 0 && Time.realtimeSinceStartup - m_LastEasyButtonReleaseTime <= 0.35f)
                        {
                            TrackBackToTower(m_UIManager.m_Player.m_Towers[0].transform, 10.0f);
                        }
                        m_LastEasyButtonReleaseTime = Time.realtimeSinceStartup;
                    }
                }

            }




            // Soft clamp: the rig moves deltaT * 10 of the way back each frame, so at deltaT 0.05
            // half of any overshoot is removed per frame and the square can be exceeded briefly.
            float xPos = Mathf.Clamp(thisT.position.x, minPosX, maxPosX);
            float zPos = Mathf.Clamp(thisT.position.z, minPosZ, maxPosZ);
            thisT.position = Vector3.Lerp(thisT.position, new Vector3(xPos, thisT.position.y, zPos), deltaT * 10);

        }
    }

    /// <summary>
    /// Right-button drag rotation. The press stores the mouse and angle baseline, and each held
    /// frame sets yaw and pitch from the pixel offset. When pitch hits a limit, initialRotY is
    /// shifted by the excess, so dragging back responds at once instead of first undoing the
    /// overshoot.
    /// </summary>
    public void MouseRotate()
    {
        // Skipped with exactly two touches, so a pinch does not also rotate.
        if (enableMouseRotate && Input.touchCount != 2 && !GameManager.IsGamePaused())
        {
            if (Input.GetMouseButtonDown(1))
            {
                initialMousePosX = Input.mousePosition.x;
                initialMousePosY = Input.mousePosition.y;

                initialRotX = thisT.eulerAngles.y;
                initialRotY = thisT.eulerAngles.x;
            }
            if (Input.GetMouseButton(1))
            {
                float mousePosX = Input.mousePosition.x - initialMousePosX;
                mousePosX *= rotationSpeed * HelperFunctions.PlatformSpecificRotateFactor();

                float withx = 0.1f * (initialRotX / Screen.width);

                float rotX = mousePosX + withx;

                float mousePosY = (initialMousePosY - Input.mousePosition.y) * HelperFunctions.PlatformSpecificRotateFactor();
                float withy = -(0.1f * (initialRotY / Screen.height));

                float rotY = mousePosY + withy;

                // For example, with maxRotateAngle 89, initialRotY 80 and rotY 15, tempY would be
                // 95. initialRotY drops by 6 to 74 and the pitch stays at 89.
                float tempY = rotY + initialRotY;

                if (tempY > maxRotateAngle)
                {
                    initialRotY -= (rotY + initialRotY) - maxRotateAngle;
                    tempY = maxRotateAngle;
                }
                else if (tempY < minRotateAngle)
                {
                    initialRotY += minRotateAngle - (rotY + initialRotY);
                    tempY = minRotateAngle;
                }
                thisT.rotation = Quaternion.Euler(tempY, rotX + initialRotX, 0);

                if (float.IsNaN(_LastRotationValueY))
                {
                    _LastRotationValueY = tempY;
                }
                _rotateTotalMovement += Mathf.Abs(_LastRotationValueY - tempY);
                _LastRotationValueY = tempY;

                // Euler angles are read back from the rig, so the baseline is in the 0 to 360
                // range for RotateCamera.
                m_LastX = thisT.eulerAngles.y;
                m_LastY = thisT.eulerAngles.x;
            }
        }
    }

    /// <summary>
    /// Edge scrolling, only while the cursor is within the screen rectangle. Horizontal and
    /// vertical are tested separately, so a corner pans diagonally.
    /// </summary>
    public void MousePan()
    {
        Rect r = new Rect(0, 0, Screen.width, Screen.height);

        if (enableMousePanning && !GameManager.IsGamePaused() && r.Contains(Input.mousePosition))
        {
            // A yaw-only rotation keeps panning level whatever the pitch.
            // InverseTransformDirection converts to local space because Translate moves in local
            // space by default.
            Quaternion qT = Quaternion.Euler(0, thisT.eulerAngles.y, 0);

            Vector3 mousePosition = Input.mousePosition;

            Vector3 moveDir = base.transform.InverseTransformDirection(qT * Vector3.right);

            if (mousePosition.x <= 0)
            {
                // Uses the deltaT left by the last InputUpdate or Update, so the speed depends on
                // those having run this frame.
                thisT.Translate(moveDir * panSpeed * deltaT * -3.0f * HelperFunctions.PlatformSpecificPanFactor());

            }
            else if (mousePosition.x <= mousePanningZoneWidth)
            {
                thisT.Translate(moveDir * panSpeed * deltaT * -1.0f * HelperFunctions.PlatformSpecificPanFactor());

            }
            else if (mousePosition.x >= Screen.width)
            {
                thisT.Translate(moveDir * panSpeed * deltaT * 3.0f * HelperFunctions.PlatformSpecificPanFactor());

            }
            else if (mousePosition.x > (Screen.width - mousePanningZoneWidth))
            {
                thisT.Translate(moveDir * panSpeed * deltaT * 1.0f * HelperFunctions.PlatformSpecificPanFactor());

            }

            Vector3 moveDirZ = base.transform.InverseTransformDirection(qT * Vector3.forward);

            if (mousePosition.y <= 0)
            {
                thisT.Translate(moveDirZ * panSpeed * deltaT * -3.0f * HelperFunctions.PlatformSpecificPanFactor());

            }
            else if (mousePosition.y <= mousePanningZoneWidth)
            {
                thisT.Translate(moveDirZ * panSpeed * deltaT * -1.0f * HelperFunctions.PlatformSpecificPanFactor());

            }
            else if (mousePosition.y >= Screen.height)
            {
                thisT.Translate(moveDirZ * panSpeed * deltaT * 3.0f * HelperFunctions.PlatformSpecificPanFactor());

            }
            else if (mousePosition.y > (Screen.height - mousePanningZoneWidth))
            {
                thisT.Translate(moveDirZ * panSpeed * deltaT * 1.0f * HelperFunctions.PlatformSpecificPanFactor());

            }
        }
    }

    #endregion //Core

    #region FollowTarget

    /// <summary>
    /// Restarts the cancel timer. Update moves the rig toward the target and advances the timer
    /// every frame while it is set.
    /// </summary>
    public void SetFollowTarget(Transform a_FollowTarget)
    {
        m_FollowTarget = a_FollowTarget;
        m_FollowCancelTimer = 0;
    }

    /// <summary>
    /// Refuses to cancel for the first UNFOLLOW_TIME seconds. Callers treat false as "keep
    /// following" and skip their input.
    /// </summary>
    public bool CancelFollowTarget()
    {
        if (m_FollowCancelTimer >= UNFOLLOW_TIME)
        {
            m_FollowTarget = null;
            return true;
        }
        else
        {
            return false;
        }

    }

    #endregion //FollowTarget

    #region Movement
    /// <summary>
    /// Turns the trigger axis into a zoom step of trigger * 0.05 with its sign kept. For example, a
    /// full pull of 1.0 gives 0.05 and a reading of -0.6 gives -0.03; a centred axis gives 0, which
    /// ZoomCamera ignores.
    /// </summary>
    private float CalcControllerZoom(Controller a_Controller)
    {
        float _ZoomFactor = 0;

        float _ZoomOut = 0;
        float _ZoomIn = 0;

        float _Triggers = a_Controller.GetAxis(3);
        if (_Triggers < 0)
        {
            _ZoomOut = _Triggers * 0.5f;
        }
        else if (_Triggers > 0)
        {
            _ZoomIn = _Triggers * 0.5f;
        }

        if (Mathf.Abs(_ZoomOut) > 0)
        {
            _ZoomFactor = -Mathf.Abs(_ZoomOut) * 0.1f;
        }
        else if (Mathf.Abs(_ZoomIn) > 0)
        {
            _ZoomFactor = Mathf.Abs(_ZoomIn) * 0.1f;
        }
        return _ZoomFactor;
    }

    /// <summary>
    /// Moves currZoom by the input and pulls the camera toward that distance from the ground point
    /// straight ahead. With zoomSpeed 5 and a platform factor of 1, an input of 0.05 lowers
    /// currZoom by 0.25, which is then clamped to [minRadius, maxRadius].
    /// </summary>
    public void ZoomCamera(float a_ScrollInput)
    {
        float _ScrollInput = a_ScrollInput;

        // An early return keeps m_AdjustingZoom unchanged when there is no input, so Update's
        // correction is not restarted every frame.
        if (_ScrollInput == 0)
        {
            return;
        }

        if (!m_ZoomInverted)
        {
            _ScrollInput *= -1;
        }

        currZoom += _ScrollInput * zoomSpeed * HelperFunctions.PlatformSpecificZoomFactor();

        if (currZoom > maxRadius)
        {
            currZoom = maxRadius;
        }
        else if (currZoom < minRadius)
        {
            currZoom = minRadius;
        }
        // Set even when the ray below misses, so Update keeps trying to reach the new distance on
        // later frames.
        m_AdjustingZoom = true;
        RaycastHit cameraToGroundFloorHit = new RaycastHit();

        if (Physics.Raycast(ScreenCamera.transform.position, ScreenCamera.transform.forward, out cameraToGroundFloorHit, 105f, 1 << LayerMask.NameToLayer("Ground")))
        {
            // The follow height is added, so a raised target keeps the camera that much farther
            // back. The lerp at deltaT * 4 covers a fraction of the gap per frame.
            camTransform.position = Vector3.Lerp(camTransform.position, cameraToGroundFloorHit.point + (currZoom + m_TrackedProjectileHeight) * -camTransform.forward, deltaT * 4);
        }
    }

    /// <summary>
    /// Controller rotation. Yaw changes by axis * rotationSpeedController * deltaT * 60 * platform
    /// factor; for example, axis 1 at 60 fps and speed 1.5 gives 1.5 degrees per frame. The
    /// vertical axis is subtracted from pitch with no time scaling, and InputUpdate passes 0 for
    /// it.
    /// </summary>
    public void RotateCamera(float a_HorizontalAxis, float a_VerticleAxis)
    {
        if (HelperFunctions.IsRunningPSVR)
        {
            return;
        }
        a_HorizontalAxis *= rotationSpeedController;
        a_VerticleAxis *= rotationSpeedController;

        initialMousePosX = 0;
        initialMousePosY = 0;

        // The baseline comes from the last stored angles, so any limit shift made to initialRotY
        // lasts only for this call.
        initialRotX = m_LastX;
        initialRotY = m_LastY;

        float diff = ((a_HorizontalAxis * deltaT * 60 * HelperFunctions.PlatformSpecificRotateFactor()) - initialMousePosX);
        float diffY = (initialMousePosY - a_VerticleAxis);

        float tempY = diffY + initialRotY;

        if (tempY > maxRotateAngle)
        {
            initialRotY -= (diffY + initialRotY) - maxRotateAngle;
            tempY = maxRotateAngle;
        }
        else if (tempY < minRotateAngle)
        {
            initialRotY += minRotateAngle - (diffY + initialRotY);
            tempY = minRotateAngle;
        }

        thisT.rotation = Quaternion.Euler(tempY, diff + initialRotX, 0);


        // Same bookkeeping as MouseRotate, so the pitch tally is continuous across mouse and
        // controller.
        if (float.IsNaN(_LastRotationValueY))
        {
            _LastRotationValueY = tempY;
        }
        _rotateTotalMovement += Mathf.Abs(_LastRotationValueY - tempY);
        _LastRotationValueY = tempY;

        m_LastX = thisT.eulerAngles.y;
        m_LastY = thisT.eulerAngles.x;


    }

    /// <summary>
    /// Pans the rig along the ground plane. It clears m_Tracking first, which ends
    /// TrackBackCoroutine's inner loop, so manual input overrides automatic tracking.
    /// </summary>
    public void PanCamera(float a_HorizontalAxis, float a_VerticleAxis)
    {
        m_Tracking = false;
        Quaternion qT = Quaternion.Euler(0, thisT.eulerAngles.y, 0);

        float factoredScaledPanning = m_ScaledPanning ? 1.0f / (m_OriginalZoom / currZoom) * m_ZoomFactorMult : 1.0f;

        Vector3 moveDir = 	base.transform.InverseTransformDirection(qT * Vector3.right); 

        BuildMenu _BuildMenu = ScreenManager.m_Instance.getGUIManager(m_CameraID).m_BuildMenu;
       
        // No panning while the gamepad is disabled, the build menu is open or the player is
        // aiming.
        if (m_useGamePad && ScreenManager.m_Instance.getGUIManager(m_CameraID) != null &&
            !_BuildMenu.m_BuildMenuActive && 
            !_BuildMenu.m_isAiming)
        {
            Vector3 panHorizontal = base.transform.InverseTransformDirection(qT * Vector3.right);
            // For example, panSpeed 100, deltaT 1/60 and keyboard axis 3 with factors of 1 move 5
            // units; the tally then gains 25, the squared length.
            Vector3 toMove = panHorizontal * panSpeed * deltaT * a_HorizontalAxis * factoredScaledPanning * HelperFunctions.PlatformSpecificPanFactor();
            thisT.Translate(toMove);
            _panTotalMovement += toMove.sqrMagnitude;

            Vector3 panVertical = base.transform.InverseTransformDirection(qT * Vector3.forward);
            Vector3 toMove1 = panVertical * panSpeed * deltaT * a_VerticleAxis * factoredScaledPanning * HelperFunctions.PlatformSpecificPanFactor();
            thisT.Translate(toMove1);
            _panTotalMovement += toMove1.sqrMagnitude;
        }
    }

    #endregion //Movement

    #region Update

    private float m_TrackedProjectileHeight;
    public Transform m_TowerTrack;
    public Transform m_ProjectileTrack;

    public static Transform m_LastTarget;

    // --------------------------------------------
    // -- Update
    // --------------------------------------------
    void Update()
    {
        if (!m_DoUpdate)
        {
            return;
        }

        // Reset every frame, so the extra zoom height applies only while a follow target exists.
        m_TrackedProjectileHeight = 0;
        if (m_FollowTarget != null)
        {
            // Aims at the target's position plus one unit along its forward axis, at the rig's own
            // height, closing 5 * deltaTime of the gap per frame.
            transform.position = Vector3.Lerp(transform.position, new Vector3(m_FollowTarget.position.x + m_FollowTarget.forward.x, transform.position.y, m_FollowTarget.position.z + m_FollowTarget.forward.z), 5f * Time.deltaTime);
            // Raises the zoom distance by the target's height above the rig plus 5, so a high
            // target such as a projectile stays in view.
            m_TrackedProjectileHeight = m_FollowTarget.position.y - transform.position.y + 5.0f;
            m_AdjustingZoom = true;
            m_FollowCancelTimer += Time.deltaTime;
        }

        //Tracking to default location if not interrupted.
        if (m_Tracking && m_TrackBackTarget == null && m_TowerTrack == null && m_ProjectileTrack == null)
        {
            TrackBackToTower(GetNextTower(0));
        }

        if (m_DoingCinematic)
        {
            m_CinematicDuration -= Time.deltaTime;
        }

        // Zoom correction uses the same ground ray as ZoomCamera but a 100-unit range and a slower
        // deltaT * 2 rate.
        if (m_CameraDirty || m_AdjustingZoom)
        {
            RaycastHit cameraToGroundFloorHit = new RaycastHit();

            if (Physics.Raycast(ScreenCamera.transform.position, ScreenCamera.transform.forward, out cameraToGroundFloorHit, 100, 1 << LayerMask.NameToLayer("Ground")))
            {
                actualZoom = cameraToGroundFloorHit.distance;
                m_AdjustingZoom = true;
                camTransform.position = Vector3.Lerp(camTransform.position, cameraToGroundFloorHit.point + (currZoom + m_TrackedProjectileHeight) * -camTransform.forward, deltaT * 2);
            }


            // Rounding lets the correction end within about a unit; for example, 24.6 and 25.4
            // both round to 25.
            if (Mathf.RoundToInt(actualZoom) == Mathf.RoundToInt(currZoom))
            {
                m_AdjustingZoom = false;
            }
        }

        if (m_CurrentlyHighlightedNode != null)
        {
            // Keeps the highlight particles on the highlighted tower as it moves.
            m_CurrentParticlesNearestTowerGO.transform.position = m_CurrentlyHighlightedNode.transform.position;
        }

        // While any camera is tracking, the code below does not run, so resets, touch input and
        // the particle toggle all wait.
        if (!s_ControlActive)
        {
            return;
        }

        if (m_useGamePad && !m_isDemoSceneOnly)
        {
            // The nearest-tower particles show only while no tower is selected.
            m_CurrentParticlesNearestTowerGO.SetActive(m_CurrentlySelectedNode == null);
        }

        // Linear interpolation from the captured pose to the target pose; for example, a 1 s
        // duration and 0.25 s elapsed places the rig a quarter of the way. The rig keeps its
        // height, and the return blocks touch input until the reset ends.
        if ( m_ResettingCamera )
        {
            m_ResetTimeElapsed += Time.deltaTime;
            float _TLerp = m_ResetTimeElapsed / m_ResetDuration;

            //End the camera reset
            if (m_ResetTimeElapsed >= m_ResetDuration)
            {
                m_ResettingCamera = false;
                Vector3 _TargetThisPos = m_ThisTResetPosition;
                _TargetThisPos.y = thisT.position.y;
                thisT.position = _TargetThisPos;
                Vector3 _TargetCamPosition = m_CamResetPosition;
                camTransform.localPosition = _TargetCamPosition;
                thisT.rotation = m_ThisTResetRotation;
                // Refreshed so the next RotateCamera call starts from the reset pose instead of
                // snapping back to the old angles.
                m_LastX = thisT.eulerAngles.y;
                m_LastY = thisT.eulerAngles.x;
                // The bounds are set to the clamp range again when the reset finishes, as Start sets them.
                maxPosX = ScreenManager.m_Instance.m_CameraClampRange;
                minPosX = -maxPosX;
                maxPosZ = maxPosX;
                minPosZ = -maxPosX;
            }
            else
            {
                Vector3 _TargetThisPos = Vector3.Lerp(m_ThisTFromPosition, m_ThisTResetPosition, _TLerp);
                _TargetThisPos.y = thisT.position.y;
                thisT.position = _TargetThisPos;
                Vector3 _TargetCamPosition = Vector3.Lerp(m_CamFromPosition, m_CamResetPosition, _TLerp);
                camTransform.localPosition = _TargetCamPosition;
                thisT.rotation = Quaternion.Lerp(m_ThisTFromRotation, m_ThisTResetRotation, _TLerp);
            }
            return;
        }

        Vector3 rightD;

        // Touch handling caps the step at 0.05 s, lower than InputUpdate's cap.
        deltaT = Mathf.Min(Time.deltaTime, 0.05f);

        if (Input.touchCount == 0)
        {
            inputMode = 0;
        }

        // One-finger panning runs only while the build menu is closed and the player is not
        // aiming.
        if (iOSEnablePan && !ScreenManager.m_Instance.getGUIManager(m_CameraID).m_BuildMenu.m_BuildMenuActive && !m_UIManager.m_GUIScreen.m_BuildMenu.m_isAiming)
        {
            float tempRX = 0;

            Quaternion tempQ = Quaternion.Euler(tempRX, m_Transform.eulerAngles.y, 0);


            if (Input.touchCount == 1)
            {

                if (inputMode == 0 || inputMode == 1)
                {
                    inputMode = 1;
                    Touch touch = Input.touches[0];

                    if (touch.phase == TouchPhase.Moved)
                    {
                        Vector2 positiondelta = touch.deltaPosition;


                        // The drag moves the rig against the finger's delta. Speed is scaled by
                        // clamp((currZoom - minRadius) * 2 / (maxRadius - minRadius), 0.3, 1);
                        // with radii 15 and 50, a zoom of 20 gives 0.3 and any zoom from 32.5 up
                        // gives 1.
                        moveDir = new Vector3(positiondelta.x, 0, positiondelta.y) * -1 * Mathf.Clamp((currZoom - minRadius) * 2 / (maxRadius - minRadius), 0.3f, 1);

                        // The yaw-only rotation turns screen directions into ground directions,
                        // and the local-space conversion matches Translate's local space.
                        rightD = thisT.InverseTransformDirection(tempQ * moveDir) * 1.5f;

                        Vector3 toMove = rightD * panSpeedMobile * deltaT * HelperFunctions.PlatformSpecificPanFactor();

                        thisT.Translate(toMove);
                        _panTotalMovement += toMove.sqrMagnitude;

                    }
                }
            }
        }

        if (iOSEnableZoom)
        {

            float previousZoom = currZoom;

            if (Input.touchCount == 2)
            {
                inputMode = 2;
                Touch tZero = Input.touches[0];
                Touch tOne = Input.touches[1];


                if (tZero.phase == TouchPhase.Moved && tOne.phase == TouchPhase.Moved)
                {

                    // tz is the finger-to-finger vector before this frame's motion and tz1 the
                    // vector after it.
                    Vector3 tz = tZero.position - tZero.deltaPosition - (tOne.position - tOne.deltaPosition);
                    Vector3 tz1 = tZero.position - tOne.position;


                    float _JoystickDot = Vector3.Dot(tz.normalized, tz1.normalized);
                    // A dot product above 0.7 in absolute value means the fingers stayed on
                    // roughly the same line, within about 45 degrees, so twisting gestures do not
                    // zoom. The rate eases toward the change in separation; for example, 200 to
                    // 210 pixels aims at 10.
                    if (Mathf.Abs(_JoystickDot) > 0.7f)
                    {
                        touchZoomSpeed = Mathf.Lerp(touchZoomSpeed, tz1.magnitude - tz.magnitude, deltaT);
                    }
                }
            }


            //If zoom speed is smaller than 0, then you zoom out
            if (touchZoomSpeed < -0.1f)
            {
                // The assignment in the condition sets currZoom to the camera-to-rig distance, so
                // touch zoom works on that distance, unlike the ground distance used by
                // ZoomCamera.
                if ((currZoom = Vector3.Distance(camTransform.position, thisT.position)) < maxRadius)
                {
                    camTransform.Translate(Vector3.forward * deltaT * zoomSpeed * touchZoomSpeed * HelperFunctions.PlatformSpecificZoomFactor());
                }
            }
            else if (touchZoomSpeed > 0.1f)
            {
                if ((currZoom = Vector3.Distance(camTransform.position, thisT.position)) > minRadius)
                {
                    camTransform.Translate(Vector3.forward * deltaT * zoomSpeed * touchZoomSpeed * HelperFunctions.PlatformSpecificZoomFactor());
                }
            }

            // Stops the camera from moving forward past the rig's pivot.
            if (m_Camera.transform.localPosition.z > 0)
            {
                m_Camera.transform.localPosition = new Vector3(m_Camera.transform.localPosition.x, m_Camera.transform.localPosition.y, 0);
            }


            // Decays the rate after the fingers stop; at deltaT 0.05 it keeps 75% per frame.
            touchZoomSpeed = touchZoomSpeed * (1 - deltaT * 5);

            _zoomTotalMovement += Mathf.Abs(previousZoom - currZoom);
        }

        // Two-finger rotation from the fingers' average delta. Pitch is clamped to the limits and
        // the rig turns deltaT * 5 of the way per frame; here the rotation tally counts yaw.
        if (iOSEnableRotate)
        {
            if (Input.touchCount == 2)
            {
                inputMode = 2;

                Touch touchRot1 = Input.touches[0];
                Touch touchRot2 = Input.touches[1];
                Vector2 tp1 = touchRot1.deltaPosition;
                Vector2 tp2 = touchRot2.deltaPosition;

                Vector2 tempVector = (tp1 + tp2) / 2 * HelperFunctions.PlatformSpecificRotateFactor();
                float tempY = thisT.rotation.eulerAngles.x - tempVector.y * rotationSpeedMobile;


                float tempX = thisT.rotation.eulerAngles.y + tempVector.x * rotationSpeedMobile;

                tempY = Mathf.Clamp(tempY, minRotateAngle, maxRotateAngle);



                thisT.rotation = Quaternion.Lerp(thisT.rotation, Quaternion.Euler(tempY, tempX, 0), deltaT * 5);


                if (float.IsNaN(_LastRotationValueY))
                {
                    _LastRotationValueY = tempX;
                }
                _rotateTotalMovement += Mathf.Abs(_LastRotationValueY - tempX);
                _LastRotationValueY = tempX;
            }

        }

        // Hides the highlight particles whenever play is not running, input is locked or the
        // player is aiming. This runs only on frames that reach this point.
        if (GameManager.GetInstance().m_CurrentState != GameManager.GameState.Running ||
            m_UIManager.m_InputLocked ||
            m_UIManager.m_GUIScreen.m_BuildMenu.m_isAiming)
        {
            m_CurrentParticlesNearestTowerGO.SetActive(false);
        }

    }

    #endregion //Update

    #region Z-Great
    /// <summary>
    /// Setup the camera to reset to its original position.
    /// 
    /// The ResetCamera will override other scripts that manipulate the camera,
    /// because this script is responsible for the frame-by-frame updates.
    /// </summary>
    public void ResetCamera()
    {
        _ResetCamera();
    }
    /// <summary>
    /// Captures the current pose, picks the target pose (Isometric unless the saved choice selects
    /// another) and starts the timed reset that Update carries out. The mid position follows the
    /// target's x and z.
    /// </summary>
    private void _ResetCamera()
    {
        m_ResettingCamera = true;
        m_ResetTimeElapsed = 0;

        m_ThisTFromPosition = thisT.position;
        m_CamFromPosition = camTransform.localPosition;
        m_ThisTFromRotation = thisT.rotation;

        m_ThisTResetPosition = m_ISOResetThisPosition;
        m_CamResetPosition = m_ISOResetCamPosition;
        m_ThisTResetRotation = m_ISOResetThisRotation;


        if (m_CameraResetPosition == CameraResetPosition.TopDown)
        {
            m_ThisTResetPosition = m_TopResetThisPosition;
            m_CamResetPosition = m_TopResetCamPosition;
            m_ThisTResetRotation = m_TopResetThisRotation;
        }
        else if (m_CameraResetPosition == CameraResetPosition.PlayerSet && HasCustomPositionSet)
        {
            m_ThisTResetPosition = m_CustomResetThisPosition;
            m_CamResetPosition = m_CustomResetCamPosition;
            m_ThisTResetRotation = m_CustomResetThisRotation;
        }

        midPosX = m_ThisTResetPosition.x;
        midPosZ = m_ThisTResetPosition.z;
        // The bounds stay ±m_CameraClampRange, as Start sets them, so panning works after a reset.
        maxPosX = ScreenManager.m_Instance.m_CameraClampRange;
        minPosX = -maxPosX;
        maxPosZ = maxPosX;
        minPosZ = -maxPosX;
    }

    /// <summary>
    /// Setup the camera to reset to its original position.
    /// </summary>
    public void ResetCamera(Camera c)
    {
        _ResetCamera(c);
    }
    /// <summary>
    /// Computes where the reset would place the camera and applies it to another camera c without
    /// moving this one. Camera settings are copied from the live camera, the chosen preset is
    /// applied to the rig, the camera's world pose is read, and the original pose is restored
    /// within the same call.
    /// </summary>
    private void _ResetCamera(Camera c)
    {
        c.CopyFrom(m_Camera);

        m_ThisTFromPosition = thisT.position;
        m_CamFromPosition = camTransform.localPosition;
        m_ThisTFromRotation = thisT.rotation;

        thisT.position = m_ISOResetThisPosition;
        camTransform.localPosition = m_ISOResetCamPosition;
        thisT.rotation = m_ISOResetThisRotation;

        if (m_CameraResetPosition == CameraResetPosition.TopDown)
        {
            thisT.position = m_TopResetThisPosition;
            camTransform.localPosition = m_TopResetCamPosition;
            thisT.rotation = m_TopResetThisRotation;
        }
        else if (m_CameraResetPosition == CameraResetPosition.PlayerSet && HasCustomPositionSet)
        {
            thisT.position = m_CustomResetThisPosition;
            camTransform.localPosition = m_CustomResetCamPosition;
            thisT.rotation = m_CustomResetThisRotation;
        }

        // Read after the preset is applied, so c gets the camera's world pose under the reset rig.
        c.transform.rotation = camTransform.rotation;
        c.transform.position = camTransform.position;

        thisT.position = m_ThisTFromPosition;
        camTransform.localPosition = m_CamFromPosition;
        thisT.rotation = m_ThisTFromRotation;
    }

    // --------------------------------------------
    // -- SetMidPosition
    // --------------------------------------------
    public void SetMidPosition(float a_MidX, float a_MidZ)
    {
        midPosX = a_MidX;
        midPosZ = a_MidZ;

        transform.localPosition = new Vector3(midPosX, transform.localPosition.y, midPosZ);

    }

    /// <summary>
    /// Draws the clamp square in the editor at the rig's height.
    /// </summary>
    void OnDrawGizmos()
    {
        if (showGizmo)
        {
            Vector3 _UprightPos = new Vector3(minPosX, this.transform.position.y, maxPosZ);
            Vector3 _TopRightPos = new Vector3(maxPosX, this.transform.position.y, maxPosZ);

            Vector3 _DownRightPos = new Vector3(maxPosX, this.transform.position.y, minPosZ);
            Vector3 _DownLeftPos = new Vector3(minPosX, this.transform.position.y, minPosZ);

            Gizmos.color = Color.green;
            Gizmos.DrawLine(_UprightPos, _TopRightPos);
            Gizmos.DrawLine(_TopRightPos, _DownRightPos);
            Gizmos.DrawLine(_DownRightPos, _DownLeftPos);
            Gizmos.DrawLine(_DownLeftPos, _UprightPos);
        }
    }
    #endregion //Z-Great

    #region Cinematics
    [ContextMenu("Track Selected Target")]
    public void CinematicTrackTest()
    {
        CinematicTrack(m_CampaignTrackTarget, 13.0f);
    }

    [ContextMenu("Stop Track")]
    public void StopTrack()
    {
        m_DoingCinematic = false;
    }

    /// <summary>
    /// The cinematic flag makes InputUpdate ignore input. The GUI stays disabled until
    /// EndCinematic, which PlayCinematicAnimation calls when the clip ends.
    /// </summary>
    public void PlayCameraAnim(System.Action a_Callback = null)
    {
        m_ParticleManager.gameObject.SetActive(false);
        m_DoingCinematic = true;
        ScreenManager.m_Instance.DisableGUI(true);
        StartCoroutine(PlayCinematicAnimation(a_Callback));
    }

    [ContextMenu("Track Tower")]
    public void TrackTower()
    {
        if (m_CampaignTrackTarget.GetComponent<TowerNode_Flinger>() != null)
        {
            TrackTurretAndProjectiles(m_CampaignTrackTarget.GetComponent<TowerNode_Flinger>());
        }
    }

    /// <summary>
    /// Snaps straight to a target: stops any tracking, snaps the zoom, turns the rig to the
    /// target's yaw while keeping pitch and roll, and moves the rig to the target's x and z at its
    /// current height.
    /// </summary>
    public void CinematicTrack(Transform a_Target, float a_ZoomAmount)
    {
        CancelTrackBack();

        currZoom = a_ZoomAmount;
        UpdateCameraZoom(true);

        Quaternion _TargetRotation = base.transform.rotation;
        _TargetRotation = Quaternion.Euler(_TargetRotation.eulerAngles.x, a_Target.eulerAngles.y, _TargetRotation.eulerAngles.z);
        base.transform.rotation = _TargetRotation;

        Vector3 _TargetPosition = new Vector3(a_Target.position.x, m_Transform.position.y, a_Target.position.z);
        m_Transform.position = _TargetPosition;
    }

    /// <summary>
    /// Registers this camera on the tower. While m_TowerTrack is set, TrackBackCoroutine follows
    /// the tower or its current projectile instead of the original target.
    /// </summary>
    public void TrackTurretAndProjectiles(TowerNode_Flinger a_Tower)
    {
        m_TowerTrack = a_Tower.transform;

        a_Tower.m_OverideCamera = this;
    }

    /// <summary>
    /// Setting m_TargetChanged ends the inner tracking loop and starts a new run, which then
    /// follows the projectile.
    /// </summary>
    public void SetProjectile(Transform a_ProjectileTransform)
    {
        m_ProjectileTrack = a_ProjectileTransform;
        m_TargetChanged = true;
    }
    /// <summary>
    /// Turns the GUI back on, reactivates the camera and restarts the gameplay reset coroutine.
    /// Stopping it by name first means at most one string-started instance runs.
    /// </summary>
    private void ResetFromCinematic()
    {
        ScreenManager.m_Instance.DisableGUI(false);
        if (this != null)
        {
            if (this.gameObject != null)
            {
                base.gameObject.SetActive(true);
            }

            base.StopCoroutine("ResetToGameplayPosition");
            base.StartCoroutine("ResetToGameplayPosition");
        }
    }

    /// <summary>
    /// Clears the camera override set in TrackTurretAndProjectiles. Requires m_TowerTrack to be
    /// set.
    /// </summary>
    public void StopTrackingTower()
    {
        if (m_TowerTrack.GetComponent<TowerNode_Flinger>() != null)
        {
            m_TowerTrack.GetComponent<TowerNode_Flinger>().m_OverideCamera = null;
        }
    }

    /// <summary>
    /// Snaps the camera's local pose and field of view at once, with no easing.
    /// </summary>
    public void InstantResetCamera()
    {
        camTransform.localRotation = Quaternion.identity;
        camTransform.localPosition = new Vector3(0, 0, -24);
        ScreenCamera.fieldOfView = 60;

    }
    public void EndCinematic()
    {
        m_DoingCinematic = false;
        ResetFromCinematic();
    }

    public void EndCinematic(float a_ZoomAmount)
    {
        m_DoingCinematic = false;
        currZoom = a_ZoomAmount;
        ResetFromCinematic();
    }

    /// <summary>
    /// m_CameraDirty makes Update start zoom correction this frame. HighlightNearestTower clears
    /// the flag after Update, and m_AdjustingZoom keeps the correction going afterwards.
    /// </summary>
    public void ChangeZoom(float a_ZoomAmount)
    {
        currZoom = a_ZoomAmount;
        m_CameraDirty = true;
    }
    #endregion //Cinematics

    #region Tracking
    /// <summary>
    /// TrackBackCoroutine picks up the new target on its next step. A null target stops tracking
    /// instead. When a run is already in progress, the set m_TargetChanged ends it, and the next
    /// loop pass starts a fresh run at the new speed.
    /// </summary>
    public void TrackBackToTower(Transform a_Target, float a_TrackSpeed = 2.0f)
    {
        if (a_Target != null)
        {
            TRACKING_SPEED = a_TrackSpeed;
            m_TargetChanged = true;
            m_TrackBackTarget = a_Target;

           
        }
        else
        {
            m_Tracking = false;
            m_TargetChanged = false;
        }
    }

    protected bool m_cancelTrackback = false;
    public static int m_DelayedDestructionsInProgress = 0;
    public bool m_isAiming;
    public bool m_StillPanning;

    /// <summary>
    /// Ends only the current run, since each new run clears m_cancelTrackback at its start.
    /// </summary>
    public void CancelTrackBack()
    {
        m_cancelTrackback = true;
        m_Tracking = false;
    }

    /// <summary>
    /// Moves one lerp step toward m_CampaignTrackTarget, so it must be called every frame to
    /// arrive.
    /// </summary>
    public void SmoothButInstantaneousTowerTrack()
    {
        Vector3 targetPos = Vector3.zero;
        targetPos = new Vector3(m_CampaignTrackTarget.position.x, m_Transform.position.y, m_CampaignTrackTarget.position.z);


        m_Transform.position = Vector3.Lerp(m_Transform.position, targetPos, TRACKING_SPEED * Time.deltaTime);
    }

    /// <summary>
    /// The camera is detached so rig movement does not disturb the animation. The wait uses the
    /// length of the clip named "Flythrough", then the camera is re-parented and the cinematic
    /// ended before the callback runs 0.1 s later.
    /// </summary>
    private IEnumerator PlayCinematicAnimation(System.Action a_Callback = null)
    {
        camTransform.transform.parent = null;
        camTransform.GetComponent<Animation>().Play();
        yield return new WaitForSeconds(camTransform.GetComponent<Animation>()["Flythrough"].length);
        camTransform.GetComponent<Animation>().Stop();
        camTransform.transform.parent = base.transform;
        EndCinematic();

        yield return new WaitForSeconds(0.1f);
        if (a_Callback != null)
        {
            a_Callback();
        }

    }

    /// <summary>
    /// Eases the camera's local rotation, position and field of view back to gameplay values. It
    /// stops when all three match exactly or after 3 s, whichever comes first. The ease rate uses
    /// deltaT while the timer uses the uncapped frame time.
    /// </summary>
    private IEnumerator ResetToGameplayPosition()
    {
        float _Timer = 0;
        while ((camTransform.localPosition.y != m_ResetCamPos.y || camTransform.localRotation != Quaternion.identity || ScreenCamera.fieldOfView != 60) && _Timer < 3.0f)
        {

            camTransform.localRotation = Quaternion.Slerp(camTransform.localRotation, Quaternion.identity, 2 * deltaT);
            camTransform.localPosition = Vector3.Slerp(camTransform.localPosition, m_ResetCamPos, 2 * deltaT);
            ScreenCamera.fieldOfView = Mathf.Lerp(ScreenCamera.fieldOfView, 60, 2 * deltaT);
            m_CameraDirty = true;
            _Timer += Time.deltaTime;

            yield return null;
        }
    }

    /// <summary>
    /// Runs for as long as the component is enabled. When a target change or m_Tracking starts a
    /// run, it holds s_ControlActive false and moves the rig toward the target each frame. The run
    /// ends on arrival, cancel, a new target, a delayed destruction or the time limit, and then
    /// control is given back.
    /// </summary>
    private IEnumerator TrackBackCoroutine()
    {
        while (enabled)
        {

            if (m_TargetChanged)
            {
                m_Tracking = true;
            }
            if (m_Tracking)
            {
                m_cancelTrackback = false;
                s_ControlActive = false;


                Vector3 targetPos = Vector3.zero;
                // The target keeps the rig's height so tracking moves only across the ground.
                if (m_TrackBackTarget != null)
                {
                    targetPos = new Vector3(m_TrackBackTarget.position.x, m_Transform.position.y, m_TrackBackTarget.position.z);
                }

                m_TargetChanged = false;

                Vector3 _ScreenCamWorldToViewport = Vector3.zero;

                float _TimeTakenForTracking = 0.0f;
                // For example, speed 2 gives 3 s and speed 20 gives 0.3 s before the run gives up.
                float _TimeToWaitForTracking = 6.0f / TRACKING_SPEED;
                _TimeToWaitForTracking = Mathf.Min(_TimeToWaitForTracking, 3.0f);
                bool _GaveUpTracking = false;

                do
                {
                    do
                    {
                        if (!m_UIManager.m_GUIScreen.m_ScreenHasFocus)
                        {
                            m_CameraDirty = true;
                        }
                        // Movement pauses while any delayed destruction is in progress. A tracked
                        // projectile takes priority over its tower, and both override the original
                        // target.
                        if (m_TrackBackTarget != null && m_DelayedDestructionsInProgress <= 0)
                        {

                            if (m_TowerTrack != null)
                            {
                                if (m_ProjectileTrack != null)
                                {
                                    targetPos = new Vector3(m_ProjectileTrack.position.x, m_Transform.position.y, m_ProjectileTrack.position.z);
                                }
                                else
                                {
                                    targetPos = new Vector3(m_TowerTrack.position.x, m_Transform.position.y, m_TowerTrack.position.z);
                                }
                            }

                            // Exponential approach: each frame covers TRACKING_SPEED * deltaTime
                            // of the remaining gap; for example, speed 10 at 60 fps closes about
                            // 17%.
                            m_Transform.position = Vector3.Lerp(m_Transform.position, targetPos, TRACKING_SPEED * Time.deltaTime);
                        }

                        yield return null;

                        // Measured after the frame has rendered, so arrival is checked against the
                        // camera's updated view.
                        _ScreenCamWorldToViewport = ScreenCamera.WorldToViewportPoint(targetPos);

                        _TimeTakenForTracking += Time.deltaTime;

                        if (_TimeTakenForTracking >= _TimeToWaitForTracking)
                        {
                            Debug.LogError("Giving up on tracking, probably got stuck.");
                            _GaveUpTracking = true;
                            break;
                        }

                        if (m_DelayedDestructionsInProgress > 0)
                        {
                            break;
                        }
                        else if ((targetPos - m_Transform.position).sqrMagnitude <= m_PanArrivalDistanceSqr
                            && _ScreenCamWorldToViewport.x > 0.49f && _ScreenCamWorldToViewport.x < 0.51f
                            && _ScreenCamWorldToViewport.y > 0.49f && _ScreenCamWorldToViewport.y < 0.51f)
                        {
                            break;
                        }

                    } while (m_TrackBackTarget != null && !m_cancelTrackback && m_Tracking && !m_TargetChanged);

                } while (m_DoingCinematic && !_GaveUpTracking);

                // Hands control back and refreshes the rotation baseline, so the next manual
                // rotation starts from the current pose.
                s_ControlActive = true;
                m_cancelTrackback = false;
                m_Tracking = false;
                m_DoingCinematic = false;
                m_LastX = thisT.eulerAngles.y;
                m_LastY = thisT.eulerAngles.x;

            }

            yield return null;
        }

        yield return null;
    }

    /// <summary>
    /// Moves to the tower one level deeper or shallower in the tower tree, at speed 10.
    /// </summary>
    protected void ChangeTowerDepth(bool a_Deeper)
    {
        TowerNode _TowerNode = GetDeeperTower(a_Deeper);
        if (_TowerNode != null && _TowerNode.m_ThisTowerGO != null)
        {
            TrackBackToTower(_TowerNode.m_ThisTowerGO.transform, 10);
        }
    }

    protected void SameDepthIncrement(bool a_Next)
    {
        TowerNode _TowerNode = GetNextTowerSameDepth(a_Next);
        if (_TowerNode != null && _TowerNode.m_ThisTowerGO != null)
        {
            TrackBackToTower(_TowerNode.m_ThisTowerGO.transform, 10);
        }
    }

    /// <summary>
    /// Picks the player's tower in the stick's direction from the highlighted one. The stick is
    /// turned into world space by the rig's transform, and each eligible tower is scored by its
    /// angle from that direction and its squared distance.
    /// </summary>
    protected void SelectTowerFromJoystick(float a_Horizontal, float a_Vertical)
    {
        if (m_CurrentlyHighlightedNode != null && !m_Tracking)
        {
            TowerNode _CurrentlyHighlightedNode = m_CurrentlyHighlightedNode.ThisBuilding.m_ThisTowerNode;
            Vector3 _CurrentLoc = _CurrentlyHighlightedNode.m_ThisTowerGO.transform.position;

            Vector3 _DesiredDirection = m_Transform.TransformVector(new Vector3(a_Horizontal, 0, a_Vertical));
            Vector2 _DesiredDir = new Vector2(_DesiredDirection.x, _DesiredDirection.z);

            float _LowestAngle = 360;
            int _LowestAngleIndex = -1;
            // The first eligible tower always passes the angle-margin test, because 360 minus any
            // angle, which is at most 180, exceeds 30. Later towers are compared against it; for
            // example, with a best of 40 degrees at 400, a tower at 20 degrees and 900 loses,
            // since it is only 20 degrees narrower and 900 is not below 700.
            float _ClosestDist = m_MinimumSqrDist;

            for (int i = 0; i < m_UIManager.m_Player.m_Towers.Count; i++)
            {
                if (m_UIManager.m_Player.m_Towers[i] != null && m_UIManager.m_Player.m_Towers[i].m_TowerNodeFlinger != null)
                {
                    if (m_UIManager.m_Player.m_Towers[i].m_TowerNodeFlinger.m_DisableBuildMenu == false
                        || m_UIManager.m_Player.m_Towers[i].m_TowerNodeFlinger.m_ThingsToFling.Length > 0)
                    {
                        Vector3 _NewLoc = m_UIManager.m_Player.m_Towers[i].transform.position - _CurrentLoc;

                        Vector2 _NewDir = new Vector2(_NewLoc.x, _NewLoc.z).normalized;

                        float _Angle = Vector2.Angle(_DesiredDir, _NewDir);
                        float _Dist = _NewLoc.sqrMagnitude;

                        if (_Angle < _LowestAngle)
                        {
                            // A tower becomes the new best if it narrows the angle by more than
                            // m_MinimumAngle degrees. Otherwise it must be nearer than the best
                            // squared distance plus 300. This trades angle against closeness.
                            // The highlighted tower itself (distance 0, angle 0) is never a candidate.
                            if (_Dist > 0 && (_LowestAngle - _Angle > m_MinimumAngle || _Dist < _ClosestDist + 300))
                            {
                                _LowestAngle = _Angle;
                                _ClosestDist = _Dist;
                                _LowestAngleIndex = i;
                            }
                        }
                    }
                }
            }

            if (_LowestAngleIndex != -1)
            {
                if (m_UIManager.m_Player.m_Towers[_LowestAngleIndex] != null && m_UIManager.m_Player.m_Towers[_LowestAngleIndex] != m_CurrentlyHighlightedNode.ThisBuilding)
                {
                    // A fast speed of 20 makes the jump between towers quick.
                    TrackBackToTower(m_UIManager.m_Player.m_Towers[_LowestAngleIndex].transform, 20.0f);
                }
            }
        }
    }

    /// <summary>
    /// GetNextTower also selects the tower it returns through GameManager.
    /// </summary>
    protected void ShoulderQuickSelect(int a_Increment)
    {
        TrackBackToTower(GetNextTower(a_Increment), 2.0f);
    }

    /// <summary>
    /// Walks the tower tree from the highlighted tower. Going deeper, it takes the child whose
    /// direction best matches the camera's forward on the ground plane; going up, it takes the
    /// parent. Wall segments are passed through, and null is returned at a leaf or the root.
    /// </summary>
    protected TowerNode GetDeeperTower(bool a_Deeper)
    {
        if (m_UIManager.m_Player == null || m_CurrentlyHighlightedNode == null)
        {
            return null;
        }

        TowerNode _CurrentTowerNode = m_CurrentlyHighlightedNode.ThisBuilding.m_ThisTowerNode;
        TowerNode _TargetTowerNode = null;

        while (_TargetTowerNode == null)
        {
            if (a_Deeper)
            {
                if (_CurrentTowerNode.m_ChildNodes != null && _CurrentTowerNode.m_ChildNodes.Count > 0)
                {
                    if (_CurrentTowerNode.m_ChildNodes.Count > 1)
                    {
                        Vector3 _CurrentLoc = _CurrentTowerNode.m_ThisTowerGO.transform.position;

                        Vector3 _DesiredDirection = m_Camera.transform.forward;
                        Vector2 _DesiredDir = new Vector2(_DesiredDirection.x, _DesiredDirection.z).normalized;

                        float _LowestAngle = 360;
                        int _LowestAngleIndex = -1;

                        for (int i = 0; i < _CurrentTowerNode.m_ChildNodes.Count; i++)
                        {
                            if (_CurrentTowerNode.m_ChildNodes[i] != null)
                            {
                                Vector3 _NewLoc = _CurrentTowerNode.m_ChildNodes[i].m_ThisTowerGO.transform.position;
                                Vector3 _NewLocDir = (_NewLoc - _CurrentLoc);

                                Vector2 _NewDir = new Vector2(_NewLocDir.x, _NewLocDir.z).normalized;

                                float _Angle = Vector2.Angle(_DesiredDir, _NewDir);

                                if (_Angle < _LowestAngle)
                                {
                                    _LowestAngle = _Angle;
                                    _LowestAngleIndex = i;
                                }
                            }
                        }
                        _CurrentTowerNode = _CurrentTowerNode.m_ChildNodes[_LowestAngleIndex];
                    }
                    else
                    {
                        _CurrentTowerNode = _CurrentTowerNode.m_ChildNodes[0];
                    }

                    if (!_CurrentTowerNode.m_isWallSegment)
                    {
                        _TargetTowerNode = _CurrentTowerNode;
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
            else
            {
                if (_CurrentTowerNode.m_ParentNode != null)
                {
                    _CurrentTowerNode = _CurrentTowerNode.m_ParentNode;
                    if (!_CurrentTowerNode.m_isWallSegment)
                    {
                        _TargetTowerNode = _CurrentTowerNode;
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
        }

        return _TargetTowerNode;
    }

    /// <summary>
    /// Chooses a sibling: the children of the nearest non-wall ancestor, without the current node.
    /// It prefers the nearest sibling within 90 degrees of the camera's right, or left when a_Next
    /// is false, and otherwise the one with the smallest angle. When no other child remains, the
    /// ancestor's first child is returned.
    /// </summary>
    protected TowerNode GetNextTowerSameDepth(bool a_Next)
    {
        if (m_UIManager.m_Player == null || m_CurrentlyHighlightedNode == null)
        {
            return null;
        }

        TowerNode _CurrentTowerNode = m_CurrentlyHighlightedNode.ThisBuilding.m_ThisTowerNode;
        TowerNode _ParentNode = GetDeeperTower(false);

        if (_ParentNode != null)
        {
            List<TowerNode> _PossibleChildren = new List<TowerNode>();

            for (int i = 0; i < _ParentNode.m_ChildNodes.Count; i++)
            {
                if (_ParentNode.m_ChildNodes[i] != _CurrentTowerNode)
                {
                    _PossibleChildren.Add(_ParentNode.m_ChildNodes[i]);
                }
            }

            if (_PossibleChildren.Count > 0)
            {
                Vector3 _CurrentLoc = _CurrentTowerNode.m_ThisTowerGO.transform.position;

                Vector3 _DesiredDirection = a_Next ? m_Camera.transform.right : m_Camera.transform.right * -1;
                Vector2 _DesiredDir = new Vector2(_DesiredDirection.x, _DesiredDirection.z).normalized;

                List<float> _Angles = new List<float>();

                float _LowestAngle = 360;
                float _ClosestDist = 99999;
                int _LowestAngleIndex = -1;

                for (int i = 0; i < _PossibleChildren.Count; i++)
                {
                    if (_PossibleChildren[i] != null)
                    {
                        Vector3 _NewLoc = _PossibleChildren[i].m_ThisTowerGO.transform.position;
                        Vector3 _NewLocDir = (_NewLoc - _CurrentLoc);

                        Vector2 _NewDir = new Vector2(_NewLocDir.x, _NewLocDir.z).normalized;

                        float _Angle = Vector2.Angle(_DesiredDir, _NewDir);

                        float _Dist = _NewLocDir.sqrMagnitude;

                        if (_Dist < _ClosestDist && _Angle < 90)
                        {
                            _ClosestDist = _Dist;
                            _LowestAngleIndex = i;
                        }
                        _Angles.Add(_Angle);
                    }
                }
                if (_LowestAngleIndex == -1)
                {
                    for (int i = 0; i < _PossibleChildren.Count; i++)
                    {
                        if (_Angles[i] < _LowestAngle)
                        {
                            _LowestAngleIndex = i;
                            _LowestAngle = _Angles[i];
                        }
                    }
                }
                return _PossibleChildren[_LowestAngleIndex];
            }
            else
            {
                return _ParentNode.m_ChildNodes[0];
            }
        }

        return null;
    }

    /// <summary>
    /// Scans TowersParent's children in a circle starting one step past the last chosen index; for
    /// example, with 5 children, index 3 and increment 1 it tries 4, 0, 1, 2, 3. The first live,
    /// non-wall tower owned by this player that can fling or build is selected and returned.
    /// </summary>
    protected Transform GetNextTower(int a_Increment)
    {
        if (m_UIManager.m_Player == null)
        {
            return null;
        }


        int _TargetIndex;
        for (int i = 0; i < FlingProjectile.m_TowersParent.transform.childCount; i++)
        {
            _TargetIndex = m_CurrentTowerNodeIndex + ((i + 1) * a_Increment);

            if (_TargetIndex >= FlingProjectile.m_TowersParent.transform.childCount)
            {
                _TargetIndex -= FlingProjectile.m_TowersParent.transform.childCount;
            }
            else if (_TargetIndex < 0)
            {
                _TargetIndex += FlingProjectile.m_TowersParent.transform.childCount;
            }

            TowerNode_Building _Building = FlingProjectile.m_TowersParent.transform.GetChild(_TargetIndex).GetComponent<TowerNode_Building>();
            TowerNode _Node = null;
            if (_Building != null)
            {
                Hitpoints _Health = _Building.GetComponent<Hitpoints>();

                _Node = _Building.m_ThisTowerNode;
                TowerNode_Flinger _Flinger = _Building.GetComponent<TowerNode_Flinger>();

                if (_Node != null && !_Node.m_isWallSegment &&
                    !_Node.m_isBeingDestroyed && _Flinger != null &&
                    (_Flinger.m_ThingsToFling.Length > 0 || !_Flinger.m_DisableBuildMenu) &&
                    _Health.PlayerID - 1 == m_UIManager.m_Player.m_PlayerID)
                {

                    // Selecting has side effects: the index is saved, the tower is deselected,
                    // then selected again through GameManager for this camera.
                    m_CurrentTowerNodeIndex = _TargetIndex;
                    _Flinger.DeselectTower();
                    GameManager.GetInstance().SelectTower(_Flinger, m_CameraID);

                    return _Building.transform;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Coroutines resumed with a null yield run after Update, so Update sees m_CameraDirty for one
    /// frame before it is cleared here. A dirty camera forces a refresh even when no tower is near,
    /// which clears the highlight.
    /// </summary>
    protected IEnumerator HighlightNearestTower()
    {
        while (enabled)
        {
            yield return null;
            Transform nearest = TowerNode_Flinger.FindNearestTower(this, m_CameraDirty);
            if (m_CameraDirty || nearest != null)
            {
                DoHighlightTower(nearest);
            }

            m_CameraDirty = false;
        }
    }

    /// <summary>
    /// Highlights the given tower, or clears the highlight when there is none or the game is in a
    /// cinematic or not running. A tower with its build menu disabled returns early and leaves the
    /// previous highlight as it was.
    /// </summary>
    public void DoHighlightTower(Transform a_Nearest)
    {
        if (a_Nearest != null && !m_DoingCinematic && !CutsceneHelper.m_InIntroCinematic && GameManager.Instance.m_CurrentState == GameManager.GameState.Running)
        {
            TowerNode_Building nearestBuilding = a_Nearest.GetComponent<TowerNode_Building>();

            if (nearestBuilding.m_TowerNodeFlinger.m_DisableBuildMenu)
            {
                return;
            }

            Color32 _PlayerColour =
                TeamColorPicker.GetPlayerColor(nearestBuilding.m_PieceColor, nearestBuilding.m_RaceType);
            m_CurrentlyHighlightedNode = a_Nearest.gameObject.GetComponent<TowerNode_Flinger>();
            m_CurrentParticlesNearestTower.position = a_Nearest.position;

            if (SpecialBelvanorDisableGUI.m_UIEnabled)
            {
                m_ParticleManager.Activate(nearestBuilding.m_RaceType, _PlayerColour);
            }
            else
            {
                m_ParticleManager.Hide();
            }

            // Infopanel.
            if (m_UIManager.m_GUIScreen.m_InfoPanel.m_CurrentNearest != a_Nearest)
            {
                if (nearestBuilding.m_HoverSFX != null)
                {
                    if (GameManager.Instance.IsInSplitScreenMode())
                    {
                        E3CrappySoundManager.Play2DSoundNoRepeat(nearestBuilding.m_HoverSFX, 0f, 0.5f);
                    }
                    else
                    {
                        E3CrappySoundManager.Play3DSoundNoRepeat(nearestBuilding.m_HoverSFX, nearestBuilding.transform.position);
                    }
                }

                m_UIManager.m_GUIScreen.m_InfoPanel.m_CurrentNearest = a_Nearest;
                m_UIManager.m_GUIScreen.m_InfoPanel.m_NearestHasChanged = true;
            }

            m_UIManager.m_GUIScreen.m_InfoPanel.UpdateHPFromTower(a_Nearest);

            ScreenManager.m_Instance.getGUIManager(m_CameraID).m_InfoPanel.m_CameraHasNode = true;
        }
        else
        {
            m_CurrentParticlesNearestTower.parent = null;
            m_CurrentParticlesNearestTower.position = m_CurrentParticlesNearestTower.position -= new Vector3(0, -200, 0);
            m_ParticleManager.Hide();
            m_CurrentlyHighlightedNode = null;


            // Infopanel
            if (ScreenManager.m_Instance.getGUIManager(m_CameraID).m_InfoPanel != null)
            {
                ScreenManager.m_Instance.getGUIManager(m_CameraID).m_InfoPanel.SetInactiveState();
            }
        }
    }

    /// <summary>
    /// A short burst of tracking. Cancelling and waiting two frames lets the running loop see the
    /// cancel. The flag is then cleared, a fast run starts at speed 35, and it is cancelled after
    /// 0.1 s, leaving the camera partway toward the target.
    /// </summary>
    public IEnumerator QuickTracking(Transform a_Target)
    {
        CancelTrackBack();
        yield return null;
        yield return null;
        m_cancelTrackback = false;
        TrackBackToTower(a_Target, 35.0f);

        yield return new WaitForSeconds(0.1f);
        CancelTrackBack();
    }
    #endregion //Tracking

    #region Misc

    public TowerNode CurrentlySelectedNode
    {
        get { return m_CurrentlySelectedNode; }
        // Assigning also marks the info panel as having a node.
        set
        {
            m_CurrentlySelectedNode = value;
            ScreenManager.m_Instance.getGUIManager(m_CameraID).m_InfoPanel.m_CameraHasNode = true;
        }
    }

    public Camera ScreenCamera
    {
        get { return m_Camera; }
    }

    public void Shake()
    {
        m_CameraShake.shakeDuration = 0.5f;
    }

    /// <summary>
    /// iTween's ShakePosition takes an amount and then a time, so a_Force is used as the shake
    /// duration in seconds.
    /// </summary>
    public void Shake(float a_Force)
    {
        iTween.ShakePosition(gameObject, Vector3.one, a_Force);
    }

    /// <summary>
    /// Deselects through the tower's flinger and clears the info panel's node flag.
    /// </summary>
    public void DeselectTower()
    {
        if (m_CurrentlySelectedNode != null)
        {
            m_CurrentlySelectedNode.m_ThisTowerGO.GetComponent<TowerNode_Flinger>().DeselectTower();
            ScreenManager.m_Instance.getGUIManager(m_CameraID).m_InfoPanel.m_CameraHasNode = false;
        }
    }

    public void LerpLookAt(Transform a_Target, Vector3 a_Offset, bool a_Lerp = true, bool a_ZoomIn = false, bool a_OverrideLerp = false, System.Action a_Callback = null)
    {
        StartCoroutine(LerpToObject(a_Target, a_Offset, a_Lerp, a_ZoomIn, a_OverrideLerp, a_Callback));
    }

    /// <summary>
    /// Moves the rig at once, with no clamping or zoom change.
    /// </summary>
    public void InstantlyJumpToTarget(Transform a_Target, Vector3 a_Offset, bool a_ZoomIn)
    {
        transform.position = a_Target.position + a_Offset;
    }

    /// <summary>
    /// Moves the rig to the target plus an offset, either by exponential easing (a_Lerp) or over a
    /// timed blend, optionally zooming in, then calls the callback. A request made while another
    /// pan runs is dropped unless a_OverrideLerp is set. An override clears m_StillPanning and
    /// waits two frames, so the running pan hits its yield break and its callback is never called.
    /// </summary>
    private IEnumerator LerpToObject(Transform a_Destination, Vector3 a_Offset, bool a_Lerp, bool a_ZoomIn, bool a_OverrideLerp, System.Action a_Callback)
    {
        if (m_StillPanning && a_OverrideLerp)
        {
            m_StillPanning = false;
            yield return null;
            yield return null;
        }
        if (!m_StillPanning)
        {
            m_StillPanning = true;

            // This local shadows the camera field and refers to the rig.
            Transform camTransform = transform;
            Vector3 camOriginalPos = camTransform.position;
            Vector3 location = new Vector3(a_Destination.position.x + a_Offset.x, camTransform.position.y + a_Offset.y, a_Destination.position.z + a_Offset.z);
            // The timed branch below blends the zoom distance from initialZoom to finalZoom.
            float initialZoom = currZoom;
            float totalDelta = 0.0f;
            // For example, radii 15 and 50 with m_FinalZoomInPercentage 0.2 give a final zoom of
            // 22 and a margin of 3.5.
            float finalZoom = Mathf.Lerp(minRadius, maxRadius, m_FinalZoomInPercentage);
            float zoomMargin = 0.1f * (maxRadius - minRadius);
            while (true)
            {
                float deltaTime = Time.deltaTime;
                if (a_Lerp)
                {
                    camTransform.position = Vector3.Lerp(camTransform.position, location, deltaTime * m_AutoMoveLerpAmount);        
                    if (a_ZoomIn)
                    {
                        currZoom = Mathf.Lerp(currZoom, finalZoom, deltaTime * m_ZoomInSpeed);
                        UpdateCameraZoom();
                    }

                    // m_ArrivalDistanceToTarget is compared with a squared distance, so 0.5 means
                    // about 0.71 units.
                    if ((camTransform.position - location).sqrMagnitude <= m_ArrivalDistanceToTarget && (!a_ZoomIn || currZoom <= finalZoom + zoomMargin))
                    {
                        break;
                    }
                }
                else
                {
                    // Progress grows by m_AutoMovePanAmount per second; at 0.15 the blend takes
                    // about 6.7 s.
                    totalDelta += deltaTime * m_AutoMovePanAmount;
                    camTransform.position = Vector3.Lerp(camOriginalPos, location, totalDelta);
                    if (a_ZoomIn)
                    {
                        currZoom = Mathf.Lerp(initialZoom, finalZoom, totalDelta);
                        UpdateCameraZoom();
                    }

                    if (totalDelta >= 1.0f)
                    {
                        break;
                    }
                }
                
                if(!m_StillPanning)
                {
                    yield break;
                }

                yield return null;
            }

            m_StillPanning = false;
            if (a_Callback != null)
            {
                a_Callback();
            }
        }
    }

    /// <summary>
    /// Places the camera currZoom back from the ground point straight ahead, using a 55-unit ray.
    /// Instant mode snaps; otherwise each call covers deltaT * zoomSpeed * 2 * factor of the gap,
    /// 0.5 at deltaT 0.05 and zoomSpeed 5. A miss leaves the camera where it is.
    /// </summary>
    private void UpdateCameraZoom(bool a_Instant = false)
    {
        RaycastHit cameraToGroundFloorHit = new RaycastHit();
        if (Physics.Raycast(ScreenCamera.transform.position, ScreenCamera.transform.forward, out cameraToGroundFloorHit, 55f, 1 << LayerMask.NameToLayer("Ground")))
        {
            if (a_Instant)
            {
                Vector3 _Target = cameraToGroundFloorHit.point + currZoom * -camTransform.forward;
                camTransform.position = _Target;
            }
            else
            {
                camTransform.position = Vector3.Lerp(camTransform.position,
                    cameraToGroundFloorHit.point + currZoom * -camTransform.forward, deltaT * zoomSpeed * 2 * HelperFunctions.PlatformSpecificZoomFactor());
            }
        }
    }

    /// <summary>
    /// Restores a saved view: the rig position, a snapped zoom, and the yaw with pitch fixed at 50.
    /// m_LastX is set first so later rotations continue from the loaded yaw.
    /// </summary>
    public void LoadSettings(Vector3 a_Pos, float a_Zoom, float a_Rotation)
    {
        transform.position = a_Pos;
        currZoom = a_Zoom;
        UpdateCameraZoom(true);
        m_LastX = a_Rotation;
        thisT.eulerAngles = new Vector3(50, m_LastX, 0);
        m_CameraDirty = true;
    }

    /// <summary>
    /// Writes five values in a fixed order (x, z, measured zoom, yaw, camera ID); any reader must
    /// read them in the same order. The rig's height and pitch are not saved.
    /// </summary>
    public void SerializeCamera(UnitySerializer a_US)
    {
        a_US.Serialize(this.transform.position.x);
        a_US.Serialize(this.transform.position.z);
        a_US.Serialize(actualZoom);
        a_US.Serialize(m_LastX);
        a_US.Serialize(m_CameraID);
    }
    #endregion //Misc
}
