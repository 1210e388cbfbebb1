/*
 * Provides bounds, speeds and helpers for panning and zooming a set of transforms across a limited
 * area, and runs a loading sequence at start. Start spawns the look particles. If an environment
 * manager exists, Start shows the loading sphere and hands HideLoadingSphere to the manager as a
 * callback; otherwise it calls HideLoadingSphere at once. HideLoadingSphere fades the shared
 * sphere and chains to BlackFadedIn, which hides the loading sphere and starts a 2 s fade-out.
 * Bounds are tested against this object's position, but the movement is applied to every transform
 * in the pan set.
 */
using UnityEngine;

public class OculusPanningTest : MonoBehaviour
{
    private Transform m_MyTransform;

    public float m_Speed = 5.0f;
    public float m_RotationSpeed = 20.0f;

    public float m_XBound1 = 70.0f;
    public float m_XBound2 = -80.0f;

    public float m_ZBound1 = 80.0f;
    public float m_ZBound2 = -70.0f;

    public float m_ZoomSpeed = 10.0f;
    public float m_ZoomLowerLimit = -25.0f;
    public float m_ZoomUpperLimit = 25.0f;
    private float m_Acceleration = 100.0f;
    public float m_CurrentYValue
    {
        get
        {
            // Height comes from the first pan transform, so the array needs at least one entry.
            return m_TransformsToPan[ 0 ].position.y;
        }
    }

    public static bool m_CanOculusMove = true;

    public Transform[] m_TransformsToPan;
    public Transform m_CameraTransform;
    public GameObject m_LoadingSphere;
    private float m_StartingYValue;

    public ParticleSystem m_LookParticles;
    private ParticleSystem m_SpawnedLookParticles;

    private int m_GroundLayer;

    private float m_StartPanTime;
    private Vector3 m_CurrentPanSpeed;
    private float m_EndPanTime;
    private bool m_IsPanning;

    private float m_StartRotateTime;
    private float m_CurrentRotateSpeed;
    private float m_EndRotateTime;
    private bool m_IsRotating;

    private float m_StartScaleTime;
    private float m_CurrentScaleSpeed;
    private float m_EndScaleTime;
    private bool m_IsScaling;

    void Awake()
    {
        m_MyTransform = transform;
        // NameToLayer returns -1 if the project has no layer with this name.
        m_GroundLayer = LayerMask.NameToLayer( "Ground" );
    }

    void Start()
    {
        if ( m_SpawnedLookParticles == null )
        {
            // The particles have no parent, so their local position is their world position, the
            // origin.
            m_SpawnedLookParticles = Instantiate( m_LookParticles );
            m_SpawnedLookParticles.transform.localScale = Vector3.one;
            m_SpawnedLookParticles.transform.localPosition = Vector3.zero;
        }

        if( MonoBehaviourSingleton<EnvironmentManager>.Instance != null )
        {
            m_LoadingSphere.SetActive( true );
            MonoBehaviourSingleton<EnvironmentManager>.Instance.FireOnInitialisedOrNow( HideLoadingSphere );
        }
        else
        {
            // With no manager there is nothing to wait for, so the fade sequence starts
            // immediately.
            HideLoadingSphere();
        }
    }

    void HideLoadingSphere()
    {
        MonoBehaviourSingleton<VR_FadingSphere>.Instance.FadeInSphere( BlackFadedIn, 0.5f );
    }

    void BlackFadedIn()
    {
        m_LoadingSphere.SetActive( false );
        MonoBehaviourSingleton<VR_FadingSphere>.Instance.FadeOutSphere( null, 2.0f );
    }

    void Update()
    {
    }

    /// <summary>
    /// Clamps only when the height is outside the limits; with the defaults, a y of 30 becomes 25.
    /// </summary>
    void CheckYValueOfTransform(Transform t)
    {
        float _YPosition = t.position.y;
        if(_YPosition < m_ZoomLowerLimit || _YPosition > m_ZoomUpperLimit)
        {
            _YPosition = Mathf.Clamp(_YPosition, m_ZoomLowerLimit, m_ZoomUpperLimit);

            Vector3 _ClampedPosition = t.position;
            _ClampedPosition.y = _YPosition;
            t.position = _ClampedPosition;
        }
    }

    /// <summary>
    /// Each axis is checked on its own. Example: X bounds 70/-80, x at 65, step +10 gives 75, which
    /// is out of bounds, so the step becomes 5 and the transforms land on 70.
    /// </summary>
    void CheckBoundsAndMove(Vector3 a_Movement)
    {
        if(OutOfBounds(m_MyTransform.position + a_Movement, true))
        {
            a_Movement.x = XValueUntilEdge();
        }
        if(OutOfBounds(m_MyTransform.position + a_Movement, false))
        {
            a_Movement.z = ZValueUntilEdge();
        }

        foreach(Transform _Transform in m_TransformsToPan)
        {
            _Transform.Translate(a_Movement, Space.World);
        }
    }


    /// <summary>
    /// Flattens the camera's forward or right vector onto the ground plane; when that vector is
    /// vertical, the result is the zero vector.
    /// </summary>
    Vector3 GetOnlyHorizontalNormal(bool a_Forward)
    {
        Vector3 _Temp = a_Forward ? m_CameraTransform.forward : m_CameraTransform.right;
        _Temp.y = 0.0f;
        return _Temp.normalized;
    }

    bool OutOfBounds(Vector3 a_Position, bool a_CheckX)
    {
        if(a_CheckX)
        {
            return a_Position.x > m_XBound1 || a_Position.x < m_XBound2;
        }
        else
        {
            return a_Position.z > m_ZBound1 || a_Position.z < m_ZBound2;
        }
    }

    /// <summary>
    /// Returns the offset to the nearer X bound; in the example above, 5 versus -145 gives 5.
    /// </summary>
    float XValueUntilEdge()
    {
        float _TempValue1 = m_XBound1 - m_MyTransform.position.x;
        float _TempValue2 = m_XBound2 - m_MyTransform.position.x;
        if((Mathf.Abs(_TempValue1) == Mathf.Abs(m_XBound2)) || Mathf.Abs(_TempValue1) < Mathf.Abs(_TempValue2))
        {
            return _TempValue1;
        }
        else
        {
            return _TempValue2;
        }
    }

    /// <summary>
    /// Example: Z bounds 80/-70, z at -65; the offsets are 145 and -5, so -5 is returned and the
    /// step lands on -70.
    /// </summary>
    float ZValueUntilEdge()
    {
        float _TempValue1 = m_ZBound1 - m_MyTransform.position.z;
        float _TempValue2 = m_ZBound2 - m_MyTransform.position.z;

        if((Mathf.Abs(_TempValue1) == Mathf.Abs(m_XBound2)) || Mathf.Abs(_TempValue1) < Mathf.Abs(_TempValue2))
        {
            return _TempValue1;
        }
        else
        {
            return _TempValue2;
        }
    }


}
