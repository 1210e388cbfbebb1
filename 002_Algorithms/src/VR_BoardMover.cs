using UnityEngine;

/// <summary>
/// Class to control the panning, rotation and scaling of the game board
/// </summary>
public class VR_BoardMover : MonoBehaviour
{
	/// <summary>
	/// Maximum distance that the board can ever be moved
	/// </summary>
	private const float PAN_LIMIT = 50f;

	/// <summary>
	/// Maximum degrees that the board can ever be rotated
	/// </summary>
	private const float ROTATE_LIMIT = 200f;

	/// <summary>
	/// Maximum distance that the board can ever be scaled
	/// </summary>
	private const float SCALE_LIMIT = 50f;

	/// <summary>
	/// This is a compile-time constant, so the tutorial setting cannot be changed at runtime or
	/// from the inspector.
	/// </summary>
	public const bool m_ShowVRTutorial = true;

    [HideInInspector]
    public Transform m_VRParentTransform;

    /// <summary>
    /// Flag to record when both triggers are down simultaneously
    /// </summary>
    private bool m_BothTriggersDown = false;

    /// <summary>
    /// Flag to record when the left touchpad is down
    /// </summary>
    private bool m_LeftTouchDown = false;

    /// <summary>
    /// Flag to record if both touchpads are down are not
    /// </summary>
    private bool m_BothTouchDown = false;

    /// <summary>
    /// The squared distance the last time the player scaled so we can add the change to it
    /// </summary>
    private float m_LastSqrDist;

    /// <summary>
    /// The angle the last time the player rotated so we can add the change to it
    /// </summary>
    private float m_LastAngle;

    /// <summary>
    /// Used with the both triggers and touchpads option, the last euler rotation that has been applied to the rotational helper
    /// </summary>
    private Vector3 m_LastRotation;

    /// <summary>
    /// The last midpoint between the two controllers before panning
    /// </summary>
    private Vector3 m_LastMidPoint;

    /// <summary>
    /// The position of the main controller when the both triggers or touchpads was pressed
    /// </summary>
    private Vector3 m_ControllerOriginalPos;

    /// <summary>
    /// To allow us to get the quaternion rotation, we will use this to store it
    /// </summary>
    private Transform m_RotationHelper;

    /// <summary>
    /// For the handling of the enabling and disabling of the panning line
    /// </summary>
    private LineRenderer m_RightLineRenderer;

    /// <summary>
    /// For the handling of the enabling and disabling of the panning line
    /// </summary>
    private LineRenderer m_LeftLineRenderer;

    /// <summary>
    /// Our original VR scaling. This is changed when we scale
    /// </summary>
    private Vector3 m_OriginalVRParentScale;

    /// <summary>
    /// Line width when not dragging
    /// </summary>
    private float m_LineOriginalWidth;

    /// <summary>
    /// This is static and shared by every board mover, so the tutorial progress survives any single
    /// instance.
    /// </summary>
    public static TutorialState m_TutorialState = TutorialState.INITIAL;

    // For tutorial stuff
    private float m_TotalMovement = 0;
    /// <summary>
    /// The tutorial fields below are not used by any of the members shown here.
    /// </summary>
    private bool m_ChangingState = false;
    public UISlider m_Slider;
    public UILabel m_SliderText;
    private Vector3 m_SliderGlobalScale;
    private bool m_AllowedToTeleport = false;
    private float m_TeleportFirstPressed = 0;
    public GameObject m_TeleportLandFXPrefab;
    private GameObject m_SpawnedTeleportFX;

    /// <summary>
    /// An enum to show what state in the tutorial we are in.
    /// </summary>
    public enum TutorialState
    {
        /// <summary>
        /// Steps are listed in tutorial order: initial, then pan, rotate and scale.
        /// </summary>
        INITIAL,
        PAN,
        ROTATE,
        SCALE
    }

	/// <summary>
	/// A timer so the board can't be panned, rotated, or scaled by accident (i.e. happened to hit a controller button as tower is being built)
	/// </summary>
	private float m_TutorialDelayTime = 8f;

    /// <summary>
    /// This is static, so every instance reads and writes the same tutorial flag.
    /// </summary>
    public static bool m_InTutorial = false;

	/// <summary>
	/// Local setting of whether we are allowed to pan
	/// </summary>
	private bool m_AllowPanning = true;

	/// <summary>
	/// Local setting of whether we are allowed to rotate
	/// </summary>
	private bool m_AllowRotation = true;

	/// <summary>
	/// Local setting of whether we are allowed to scale
	/// </summary>
	private bool m_AllowScaling = true;

	/// <summary>
	/// Helper value for if both triggers and/or touchpads are down simultaneously.
	/// </summary>
	public bool AreBothTriggersDown
	{
		// This reports only the both-triggers flag; the touchpad flags are not included.
		get{ return m_BothTriggersDown; }
	}

	/// <summary>
	/// Sets the local flag for whether the board may be rotated.
	/// </summary>
	public bool AllowRotation
	{
		// This is write-only with no getter, and nothing shown here reads the flag back.
		set{ m_AllowRotation = value; }
	}
}
