/*
 * Precomputes a projectile's ballistic flight as a list of world positions paired with arrival
 * times, sampled every INCREMENT_LENGTH units horizontally, then animates the object along that
 * list frame by frame. The Calculate methods work out a launch angle and velocity, either from a
 * power and direction or from a target point; CreateFlightArc then walks the arc until it meets
 * terrain, handling seeker redirection, flyer hits, tower footprints and wall clashes with other
 * registered projectiles. FireShot starts playback, and only once a path exists. Update then
 * raises PathPointReached, PeakPointReached and, through EndProjectile, ProjectileFinishedFlight.
 * SerializeProjectile, LoadProjectileSettings and SetFlightTime carry a flight's state across a
 * save or sync and fast-forward it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Projectile : MonoBehaviour
{
    /// <summary>
    /// Speed used only to build the fixed-velocity constants below, for estimates made when no real
    /// projectile speed or range is known.
    /// </summary>
    public const float VELOCITY_BASE = 12.0f;
    /// <summary>
    /// Angle used by those constants, and the fallback launch angle when calcTheta reports that the
    /// target cannot be reached.
    /// </summary>
    public const float ANGLE_OF_LAUNCH = 45.0f;
    /// <summary>
    /// Horizontal spacing between flight-path samples. Each sample's time is this distance times
    /// its step number, divided by xVelocity.
    /// </summary>
    public const float INCREMENT_LENGTH = 1.6f;
    /// <summary>
    /// Caps the sampling loops at step 99, so an arc stops after about 158 horizontal units (99 ×
    /// 1.6) even if it never lands.
    /// </summary>
    public const int MAX_INCREMENTS = 100;

    /// <summary>
    /// Ring sprite names handed out by GetRingDisabledSprite, one for each atlas value. The Undead
    /// one is empty.
    /// </summary>
    static string m_HumanDisabledSprite = "human-tower-ring-disabled";
    static string m_LizardDisabledSprite = "lizard-tower-ring-disabled";
    static string m_UndeadDisabledSprite = string.Empty;

    /// <summary>
    /// Chooses which disabled ring sprite GetRingDisabledSprite returns.
    /// </summary>
    public enum ProjectileAtlas
    {
        Human   = 0,
        Lizard  = 1,
        Undead  = 2,
    }

    //used to calc volecites without a unknown range, better method would be to pass curent range in stat card pannel
    public static float m_xVolConstMod = (float)(VELOCITY_BASE * System.Math.Cos(MathExt.DegToRad(ANGLE_OF_LAUNCH)));
    /// <summary>
    /// At 45 degrees both components come to 12 × 0.7071 ≈ 8.485. GetPowerForDistance multiplies
    /// them by a candidate power between 0.25 and 1 to try out arcs.
    /// </summary>
    public static float m_yVolConstMod = (float)(VELOCITY_BASE * System.Math.Sin(MathExt.DegToRad(ANGLE_OF_LAUNCH)));
    public Projectile.ProjectileAtlas m_IconAtlas;
    /// <summary>
    /// Launch position. Every arc height comes from it (GetYPositionAtTime), and EndProjectile
    /// falls back to it when there is no path.
    /// </summary>
    Vector3 m_OriginPoint;

    public ProjectileType m_ProjectileType;
    public string m_ProjectileName;
    public string m_ProjectileDescription;
    public string m_ProjectileIconSpriteName;
    public string m_ProjectileRingSpriteName;
    public Texture2D m_ProjectileIcon;
    public bool m_RequiresGold;
    public bool m_RequiresCrystal;
    public string m_ProjectileDisplay = string.Empty;

    public bool m_AutoDefensive;
    public bool m_NetworkTower;
    public bool m_Timed;
    public bool m_AssignColour;
    public bool m_SpawnsTower;

    protected Vector3 m_SpinAxis;
    protected float m_SpinSpeed;
    public List<ProjectileEffect> m_Effects = new List<ProjectileEffect>();

    public int m_OwnerID;
    public int m_TurnCD;
    public int m_RealTimeCD;

    /// <summary>
    /// Horizontal speed along the shot direction. Sample times are distance divided by this value,
    /// so it must be non-zero before a path is built.
    /// </summary>
    float xVelocity;
    /// <summary>
    /// Vertical launch speed, used in the height formula and to work out the time of the arc's
    /// peak.
    /// </summary>
    float yVelocty;
    float yAngleRadians;
    /// <summary>
    /// Seconds from launch to the top of the arc (-yVelocty / gravity). Update compares it against
    /// sample times to fire PeakPointReached.
    /// </summary>
    float yArcPeakTime;
    /// <summary>
    /// Yaw in degrees, copied from m_ShotDirection in CreateFlightArc. It is passed along with
    /// every flight event.
    /// </summary>
    float yRotation;

    /// <summary>
    /// Arguments are the final position, whether the throw succeeded, the yaw and the shot id.
    /// Raised by EndProjectile once the flight is no longer active, and straight away for
    /// instant-spawn projectiles.
    /// </summary>
    public event System.Action<Vector3, bool, float, string> ProjectileFinishedFlight;
    /// <summary>
    /// Arguments are the segment (reached point, next point), the index of the next point, the
    /// total sample count and the yaw. Raised once for each sample passed, including samples
    /// skipped over in one frame or on fast-forward.
    /// </summary>
    public event System.Action<KeyValuePair<Vector3, Vector3>, int, int, float> PathPointReached;
    public event System.Action<Vector3> PeakPointReached;

    public float XVelocity { get { return xVelocity; } }

    public TowerNode_Building m_Creator;

    public bool m_FailedThrow;
    public bool m_ThrowActive;

    /// <summary>
    /// Seconds of playback, added up in Update or set directly on load. Sample times are compared
    /// against it with a 0.05 s tolerance.
    /// </summary>
    private float m_FlightTime;

    /// <summary>
    /// Index of the sample the projectile is moving toward. Update, LoadProjectileSettings and
    /// SetFlightTime only ever increase it.
    /// </summary>
    public int m_CurrentPathPoint;
    public BuilderEffect m_BuilderEffect;
    public SeekerEffect m_SeekerEffect;
    public Transform m_ProjectileMesh;
    public bool m_CameraTracking = true;
    public Transform m_MyCamera;
    public bool m_ForcedDisabledInBuildMenu;
    public float m_ShotBasePower;
    public float m_ShotDirection;
    bool m_PeakTriggered;
    public bool m_bSpawnChildInstantly;
    public bool m_TiltToArc;

    /// <summary>
    /// Each entry is a world position and the time in seconds after launch when the projectile
    /// should be there. Entries are added in order of increasing time, and the list is never
    /// cleared here, so it is expected to be empty before a path is built.
    /// </summary>
    public List<KeyValuePair<Vector3, float>> m_FlightPath = new List<KeyValuePair<Vector3, float>>();
    /// <summary>
    /// Flyers the arc passes within one unit of (after allowing for their collide radius), each
    /// with the sample position where the contact happens.
    /// </summary>
    public List<KeyValuePair<Vector3, FlyerBehaviour>> m_Collisions = new List<KeyValuePair<Vector3, FlyerBehaviour>>();

    /// <summary>
    /// For builder projectiles, one list of occupied grid points per checked sample. Set to null as
    /// soon as the throw fails locally.
    /// </summary>
    public List<List<Point>> m_CollisionMaps = new List<List<Point>>();
    /// <summary>
    /// -1 means no collision. Otherwise it holds the step or path index where a builder or wall
    /// throw failed. Later wall-clash checks ignore samples from this index on.
    /// </summary>
    public int m_CollisionPoint = -1;
    public string m_ShotID;
    public bool m_Spin = true;
    public bool m_BeingShotDown = false;

    public bool m_MagicProjectile = false;
    public bool m_HitByBallistaOrShieldLocally = false;

    /// <summary>
    /// Update only finishes the flight at the last sample while this is true. Awake sets it for
    /// every mode except online skirmish, so online shots wait for EndProjectile to set it.
    /// </summary>
    public bool m_PendingCompletion = false;
    /// <summary>
    /// Called once, and then cleared, by EndProjectile after ProjectileFinishedFlight has fired.
    /// </summary>
    public System.Action OnProjectileCompleted = null;

    public bool m_NeverTrack = false;
    public ProjectileIdentifier m_ProjectileIdentity = ProjectileIdentifier.None;

    public int m_RandSeed = 0;

    /// <summary>
    /// False in online skirmish. Failures then come from the collision id passed to
    /// CreateFlightArc, and the wall checks do not mark throws or walls as failed locally.
    /// </summary>
    bool m_CalcCollisionsLocally = true;
    /// <summary>
    /// Height above the terrain at which an arc counts as landed. It is also the resting height for
    /// straight-down drops.
    /// </summary>
    float _CollisionDistance = 0.5f;
    public static int counter = 0;
    /// <summary>
    /// Set by CalculateFlightArcFromPower and CalculateFlightArcFromTarget. NonSerialized stops
    /// Unity from storing it with the object.
    /// </summary>
    [System.NonSerialized]
    public float m_ProjectileSpeed;
    [System.NonSerialized]
    public float m_ProjectileRange;
    /// <summary>
    /// Sets up the random tumble and the completion mode for the current game mode. It also removes
    /// any Rigidbody, so physics cannot fight the scripted movement in Update.
    /// </summary>
    void Awake()
    {
        if (m_Spin)
        {
            // A random tilt added to the object's right-hand axis, so each projectile tumbles a
            // little differently. It spins at 500 degrees per second in Update.
            m_SpinAxis = Random.onUnitSphere * 0.5f + Vector3.Cross(transform.up, transform.forward);
            m_SpinSpeed = 500;
        }

        if (GameManager.Instance.m_GameRules.m_GameMode != GameConditions.GameModeType.Online_Skirmish)
        {
            m_PendingCompletion = true;
        }
        else
        {
            m_CalcCollisionsLocally = false;
        }

        Rigidbody _Rigidbody = gameObject.GetComponent<Rigidbody>();
        if (_Rigidbody != null)
        {
            Destroy(_Rigidbody);
        }
    }

    #region Path Calculation

    /// <summary>
    /// Debug view of the path: a red cross at each sample and cyan lines linking them, each kept
    /// for 15 seconds.
    /// </summary>
    void DrawPath()
    {
        for (int i = 0; i < m_FlightPath.Count; ++i)
        {
            Debug.DrawLine(m_FlightPath[i].Key + Vector3.down / 2, m_FlightPath[i].Key + Vector3.up / 2, Color.red, 15);
            Debug.DrawLine(m_FlightPath[i].Key + Vector3.left / 2, m_FlightPath[i].Key + Vector3.right / 2, Color.red, 15);
            Debug.DrawLine(m_FlightPath[i].Key + Vector3.forward / 2, m_FlightPath[i].Key + Vector3.back / 2, Color.red, 15);

            // Stops before reading i + 1 past the end. With a single sample, only its cross is
            // drawn.
            if (i == m_FlightPath.Count - 2 || m_FlightPath.Count < 2)
            {
                break;
            }

            Debug.DrawLine(m_FlightPath[i].Key, m_FlightPath[i + 1].Key, Color.cyan, 15);
        }
    }

    // The min speed (normalised)(between 0 and 1) to throw a bolder some distance away, function is not given a range and is abitary used in skirmish building menu stat card
    public float GetPowerForDistance(Vector3 a_Origin, Vector3 a_Destination)
    {
        // Searches power values from 0.25 to 1 in steps of 0.025, using the fixed 45-degree
        // constants, and returns the first one that brings the arc down at the destination.
        // Returns -1 if no power fits or an exception is thrown.
        try
        {
            m_OriginPoint = a_Origin;
            float foundHorizontalDistance = a_Origin.HeightlessDistance(a_Destination);
            // The +200 offsets cancel out, so these are plain x and z differences. Dividing them
            // by the horizontal distance gives a unit direction.
            float zScaleMod = ((a_Destination.z + 200) - (a_Origin.z + 200));
            float xScaleMod = ((a_Destination.x + 200) - (a_Origin.x + 200));
            zScaleMod = zScaleMod / foundHorizontalDistance;
            xScaleMod = xScaleMod / foundHorizontalDistance;
            // Number of steps needed to cover the distance. For example, 8 units gives ceil(8 /
            // 1.6) = 5 steps, at 1.6, 3.2, … 8.0.
            int count = (int)System.Math.Ceiling(foundHorizontalDistance / INCREMENT_LENGTH);
            float xPos = INCREMENT_LENGTH * xScaleMod;
            float zPos = INCREMENT_LENGTH * zScaleMod;
            List<float> foundArcData = new List<float>();
            for (int i = 0; i < count; ++i)
            {
                // Collects the terrain height at each step along the straight line from origin to
                // destination.
                foundArcData.Add(MonoBehaviourSingleton<EnvironmentManager>.Instance.GetHeightPosition(m_OriginPoint.x + (xPos * (i + 1)), m_OriginPoint.z + (zPos * (i + 1)), !(count == 0)));
            }
            // The 1.01 upper bound lets the float-accumulated step still include a power of about
            // 1.0 after 30 increments.
            for (float i = .25f; i <= 1.01; i += 0.025f)
            {
                xVelocity = i * m_xVolConstMod;
                yVelocty = i * m_yVolConstMod;
                // Only candidates whose arc, at the full horizontal distance and lowered by half a
                // unit, is at or below the negated destination terrain height are examined
                // further. Paths of one step or fewer are skipped.
                if (GetYPositionAtXPos(foundHorizontalDistance) - .5f <= -MonoBehaviourSingleton<EnvironmentManager>.Instance.GetHeightPosition(a_Destination.x, a_Destination.z, true) && count > 1)
                {
                    bool droppedTooLow = false;
                    Vector3 orginInc = new Vector3(a_Origin.x, a_Origin.y, a_Origin.z);
                    bool hitOnce = false;
                    // Walks outward step by step, looking for places where the arc height is
                    // within 0.05 of the terrain.
                    for (int j = 0; j <= count; ++j)
                    {
                        orginInc = orginInc + new Vector3(xPos, 0, zPos);
                        if (GetYPositionAtXPos(j) - 0.05f <= MonoBehaviourSingleton<EnvironmentManager>.Instance.GetHeightPosition(orginInc.x, orginInc.z, true))
                        {
                            // A ground contact within one increment of the destination means this
                            // power lands on target, so it is returned.
                            if (System.Math.Abs(new Vector3(orginInc.x, 0, orginInc.z).HeightlessDistance(a_Destination)) <= INCREMENT_LENGTH)
                            {
                                return i;
                            }
                            else
                            {
                                droppedTooLow = true;
                                // The first contact away from the target is tolerated. A second
                                // one ends the scan, and the candidate is rejected.
                                if (hitOnce)
                                {
                                    break;
                                }
                                else
                                {
                                    hitOnce = true;
                                }
                            }
                        }
                    }
                    // A candidate that never touched the ground along the line is accepted.
                    if (!droppedTooLow)
                    {
                        return i;
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            // The exception is only written to the console, and the method falls through to return
            // -1.
            System.Console.WriteLine(e);
        }
        return -1;
    }

    #endregion

    /// <summary>
    /// Plays back the precomputed path. It adds up flight time, advances past every sample whose
    /// time has come, raising PathPointReached for each, and ends the flight at the last sample
    /// when completion is allowed. It then eases the transform toward the current sample.
    /// </summary>
    void Update()
    {
        if (m_ThrowActive)
        {
            if (m_FlightPath == null || m_FlightPath.Count == 0)
            {
                // FireShot only starts playback when the path has entries. This log covers a path
                // that was cleared or replaced afterwards.
                Debug.LogError("Failed to have flight path");
            }

            m_FlightTime += Time.deltaTime;

            if (m_TiltToArc)
            {
                if (m_CurrentPathPoint + 2 < m_FlightPath.Count)
                {
                    // Looking two samples ahead keeps the nose following the curve. Near the end,
                    // the direction of the last segment is used instead.
                    transform.LookAt(m_FlightPath[m_CurrentPathPoint + 2].Key);
                }
                else if (m_FlightPath.Count > 1)
                {
                    transform.forward = m_FlightPath[m_FlightPath.Count - 1].Key - m_FlightPath[m_FlightPath.Count - 2].Key;
                }
            }

            // A sample counts as reached 0.05 s before its scheduled time.
            if (m_FlightPath[m_CurrentPathPoint].Value - .05F <= m_FlightTime)
            {
                if (m_FlightPath.Count > m_CurrentPathPoint + 1)
                {
                    if (PathPointReached != null)
                    {
                        PathPointReached(new KeyValuePair<Vector3, Vector3>(m_FlightPath[m_CurrentPathPoint].Key, m_FlightPath[m_CurrentPathPoint + 1].Key), m_CurrentPathPoint + 1, m_FlightPath.Count, yRotation);
                    }
                    int currentAdd = 1;
                    // Catch-up for long frames. It keeps raising events and advancing while
                    // further samples are already overdue, and always stops two short of the end.
                    // For example, at index 3 with samples 4 and 5 overdue, events fire for 4 and
                    // 5 and the index jumps to 5 or beyond.
                    while (m_FlightPath.Count > m_CurrentPathPoint + currentAdd + 2)
                    {
                        if (m_FlightPath[m_CurrentPathPoint + currentAdd].Value - m_FlightTime < 0)
                        {
                            if (PathPointReached != null)
                            {
                                PathPointReached(new KeyValuePair<Vector3, Vector3>(m_FlightPath[m_CurrentPathPoint + currentAdd].Key, m_FlightPath[m_CurrentPathPoint + currentAdd + 1].Key), m_CurrentPathPoint + currentAdd + 1, m_FlightPath.Count, yRotation);
                            }
                            currentAdd += 1;
                        }
                        else
                        {
                            break;
                        }
                    }
                    m_CurrentPathPoint += currentAdd;
                }
                else if ((m_FlightPath[m_CurrentPathPoint].Key - transform.position).sqrMagnitude < 0.05f || m_CurrentPathPoint == m_FlightPath.Count - 1)
                {
                    // In online mode this waits until EndProjectile has set m_PendingCompletion.
                    // Until then the projectile stays at its final sample.
                    if (m_PendingCompletion)
                    {
                        m_ThrowActive = false;
                        EndProjectile(!m_FailedThrow, false);
                    }
                }
            }

            if (m_ThrowActive)
            {
                float delta = m_FlightPath[m_CurrentPathPoint].Value - m_FlightTime;
                // t is the share of the remaining distance covered this frame. With 0.2 s left and
                // a 0.05 s frame, t = 0.25. An overdue sample gives a negative delta, so t is set
                // to 1 to snap. Vector3.Lerp clamps values above 1.
                float t = Time.deltaTime / (delta);
                if (t < 0)
                {
                    t = 1;
                }
                transform.position = Vector3.Lerp(transform.position, m_FlightPath[m_CurrentPathPoint].Key, t);

                if (!m_PeakTriggered)
                {
                    // Fires once, when the current sample's time is within 0.05 s of the peak time
                    // or past it. It reports the previous sample as the peak where there is one.
                    // Cluster paths set m_PeakTriggered beforehand to suppress this.
                    if (yArcPeakTime - m_FlightPath[m_CurrentPathPoint].Value < .05F)
                    {
                        if (PeakPointReached != null)
                        {
                            if (m_CurrentPathPoint - 1 >= 0)
                            {
                                PeakPointReached(m_FlightPath[m_CurrentPathPoint - 1].Key);
                            }
                            else
                            {
                                PeakPointReached(m_FlightPath[m_CurrentPathPoint].Key);
                            }
                        }

                        m_PeakTriggered = true;
                    }
                }

                if (m_ProjectileMesh != null && m_Spin)
                {
                    m_ProjectileMesh.RotateAround(m_ProjectileMesh.position, m_SpinAxis, m_SpinSpeed * Time.deltaTime);
                }
            }
        }
    }

   /// <summary>
   /// Clearing the active flag first sends EndProjectile into its finishing branch, so the finish
   /// event fires right away instead of waiting for Update.
   /// </summary>
   public void EndProjectileNow(bool a_SuccessFlag)
   {
        m_ThrowActive = false;
        EndProjectile(a_SuccessFlag, false);
   }

    /// <summary>
    /// Works in two modes. While the flight is active, it only records the outcome and allows
    /// Update to finish at the last sample, with a ballista hit starting a timeout of up to one
    /// second. Once the flight is inactive, it raises ProjectileFinishedFlight and then the
    /// one-shot completion callback.
    /// </summary>
    public void EndProjectile(bool a_SuccessFlag, bool a_ShotFromBallista)
    {
        if (m_ThrowActive)
        {
            // The outcome is stored inverted, and Update later passes !m_FailedThrow back as the
            // success flag.
            m_FailedThrow = !a_SuccessFlag;
            m_PendingCompletion = true;
            if (a_ShotFromBallista)
            {
                StartCoroutine(TriggerEndProjectileFromBallistaDelayed(1.0f));
            }
        }
        else
        {
            if( null != ProjectileFinishedFlight )
            {
                Vector3 foundDestination = Vector3.zero;

                try
                {
                    // The destination is the current sample if it is in range, otherwise the last
                    // sample, otherwise the launch origin.
                    if( m_CurrentPathPoint < m_FlightPath.Count )
                    {
                        foundDestination = m_FlightPath[ m_CurrentPathPoint ].Key;
                    }
                    else if( m_FlightPath.Count > 0 )
                    {
                        foundDestination = m_FlightPath[ m_FlightPath.Count - 1 ].Key;
                    }
                    else
                    {
                        Debug.LogWarning( "So flight path found, falling back to Origin Point for projectile [" + m_ShotID +"]." );
                        foundDestination = m_OriginPoint;
                    }
                }
                catch (System.Exception exception)
                {
                    Debug.LogError( "Got exception with ending projectile [" + exception + "]."  );
                }

                // The completion callback below runs only when this event has a subscriber,
                // because both are inside the same check.
                ProjectileFinishedFlight(foundDestination, a_SuccessFlag, yRotation, m_ShotID);

                if( null != OnProjectileCompleted )
                {
                    OnProjectileCompleted();
                    OnProjectileCompleted = null;
                }
            }
        }
    }

    /// <summary>
    /// Polls once per frame. It ends the flight as soon as the local ballista or shield hit flag is
    /// seen, stops quietly if the flight has already ended, and forces the end once the timeout has
    /// passed.
    /// </summary>
    IEnumerator TriggerEndProjectileFromBallistaDelayed(float a_Timeout)
    {
        float _TimeWaited = 0.0f;
        while (true)
        {
            if (m_HitByBallistaOrShieldLocally)
            {
                if (m_ThrowActive )
                {
                    if( m_PendingCompletion )
                    {
                        m_ThrowActive = false;
                        EndProjectile(!m_FailedThrow, false);
                    }
                }
                break;
            }
            else
            {
                if ( !m_ThrowActive )
                {
                    break;
                }
            }

            if ( _TimeWaited >= a_Timeout )
            {
                m_ThrowActive = false;
                EndProjectile(!m_FailedThrow, false);
                break;
            }

            _TimeWaited += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Registration in GameManager's projectile list is what lets CreateFlightArc compare wall
    /// paths between live projectiles.
    /// </summary>
    void OnEnable()
    {
        GameManager.Instance.m_Projectiles.Add(this);
    }

    void OnDisable()
    {
        GameManager.Instance.m_Projectiles.Remove(this);
    }

    /// <summary>
    /// Must be called after one of the Calculate methods. It returns false, and does not start,
    /// when no path has been built.
    /// </summary>
    public bool FireShot()
    {
        if (m_FlightPath.Count > 0)
        {
            m_ThrowActive = true;
            DrawPath();
            return true;
        }

        return false;
    }

    /// <summary>
    /// The Undead atlas, and any value not listed, give an empty sprite name.
    /// </summary>
    public string GetRingDisabledSprite()
    {
        switch (m_IconAtlas)
        {
            case ProjectileAtlas.Human:
                {
                    return m_HumanDisabledSprite;
                }

            case ProjectileAtlas.Lizard:
                {
                    return m_LizardDisabledSprite;
                }

            case ProjectileAtlas.Undead:
                {
                    return m_UndeadDisabledSprite;
                }
        }

        return string.Empty;
    }
    //calculate the direction the boulder needs to be thrown at to hit a target
    static float calcTheta(Vector3 origin, Vector3 target, float vps, bool a_TakeHighPath)
    {
        Vector3 d = target - origin;
        // Reduces the offset to two dimensions: d.z becomes the horizontal distance and d.y stays
        // the height difference.
        d.z = Mathf.Sqrt(d.x * d.x + d.z * d.z);
        d.x = 0;

        float g = -1 * EnvironmentManager.CurrentGravity;
        float determinant = Mathf.Pow(vps, 4) - g * (g * d.z * d.z + 2 * d.y * vps * vps);
        if (determinant < 0)
        { //can't hit target
            return 180;
        }
        determinant = Mathf.Sqrt(determinant);

        float numerator = vps * vps + determinant;
        float numerator2 = vps * vps - determinant;
        float denominator = g * d.z;
        
        // A target straight above or below the origin, or zero gravity, would divide by zero. It
        // is reported as unreachable.
        if (denominator == 0)
        {
            return 180;
        }

        float theta = 180 / Mathf.PI * Mathf.Atan(numerator / denominator);
        float theta2 = 180 / Mathf.PI * Mathf.Atan(numerator2 / denominator);
        //do tunnel shot
        if (theta > theta2 && a_TakeHighPath || theta < theta2 && !a_TakeHighPath)
            return theta;
        else
            return theta2;
    }

    /// <summary>
    /// Turns a power between 0 and 1 and a yaw into a target point, then solves the arc to it. For
    /// example, range 20 and power 0.5 put the target 10 units from a_PowerPosition along the shot
    /// direction.
    /// </summary>
    public void CalculateFlightArcFromPower(float a_ProjectileSpeed, float a_ProjectileRange, bool a_TakeHighPath, float a_ShotPower, float a_ShotDirection, Vector3 a_OriginPosition, Vector3 a_PowerPosition, string a_ShotID, int a_StartPoint = 1, int a_CollisionID = -1)
    {
        m_ShotBasePower = a_ShotPower;
        m_ShotDirection = a_ShotDirection;
        m_ProjectileSpeed = a_ProjectileSpeed;
        m_ProjectileRange = a_ProjectileRange;
        
        // Adding 90 degrees and negating the cosine maps yaw to the world axes: a yaw of 0 points
        // along +z, and a yaw of 90 points along +x. This matches the rotation CreateFlightArc
        // applies.
        a_ShotDirection += 90f;
        if (a_ShotDirection > 360)
        {
            a_ShotDirection -= 360;
        }
        float xScale = Mathf.Cos(a_ShotDirection * Mathf.PI / 180) * -1;
        float zScale = Mathf.Sin(a_ShotDirection * Mathf.PI / 180);
        Vector3 TargetPoint = a_PowerPosition + new Vector3(xScale, 0, zScale) * a_ProjectileRange * a_ShotPower;

        CalculateFlightArc(a_ProjectileSpeed, a_ProjectileRange, a_TakeHighPath, a_OriginPosition, TargetPoint, a_ShotID, a_StartPoint, a_CollisionID);
    }

    /// <summary>
    /// Works out the power and yaw that describe a known target, so the speed scaling in
    /// CalculateFlightArc sees the same values as a power shot. For example, a target 10 units
    /// along +x with range 20 gives power 0.5 and yaw 90.
    /// </summary>
    public void CalculateFlightArcFromTarget(float a_ProjectileSpeed, float a_ProjectileRange, bool a_TakeHighPath, Vector3 a_OriginPosition, Vector3 a_TargetPosition, string a_ShotID, int a_StartPoint = 1, int a_CollisionID = -1)
    {
        m_ProjectileSpeed = a_ProjectileSpeed;
        m_ProjectileRange = a_ProjectileRange;

        Vector3 foundTargetDirection = a_TargetPosition - a_OriginPosition;

        // Uses the full 3D distance, so height differences also raise the power. Targets beyond
        // the range give a power above 1.
        m_ShotBasePower = foundTargetDirection.magnitude / a_ProjectileRange;
        m_ShotDirection = Mathf.Atan2(foundTargetDirection.x, foundTargetDirection.z) * 180.0f / Mathf.PI;

        CalculateFlightArc(a_ProjectileSpeed, a_ProjectileRange, a_TakeHighPath, a_OriginPosition, a_TargetPosition, a_ShotID, a_StartPoint, a_CollisionID);
    }

    /// <summary>
    /// Skips the angle solve and sets both velocity components straight from the given angle and
    /// speed. The cluster paths use it.
    /// </summary>
    public void CalculateFlightArcFromAngle(float a_ProjectileSpeed, float a_LaunchAngle, float a_ShotDirection, Vector3 a_OriginPosition, string a_ShotID, int a_StartPoint = 1, int a_CollisionID = -1)
    {
        m_ShotDirection = a_ShotDirection;
        yAngleRadians = a_LaunchAngle * Mathf.PI / 180;
        xVelocity = a_ProjectileSpeed * Mathf.Cos(yAngleRadians);
        yVelocty = a_ProjectileSpeed * Mathf.Sin(yAngleRadians);

        CreateFlightArc(a_OriginPosition, a_ShotID, a_StartPoint, a_CollisionID);
    }

    /// <summary>
    /// Scales the speed along an ease-out curve of the power, solves the angle, sets the velocities
    /// and builds the path.
    /// </summary>
    protected void CalculateFlightArc(float a_ProjectileSpeed, float a_ProjectileRange, bool a_TakeHighPath, Vector3 a_OriginPosition, Vector3 a_TargetPosition, string a_ShotID, int a_StartPoint = 1, int a_CollisionID = -1)
    {
        // Factor = 0.1 + 0.9·(1 − (1 − p)²). Power 1 gives the full speed, power 0.5 gives 77.5
        // percent, and power 0 gives 10 percent.
        float projectileSpeed = a_ProjectileSpeed * (0.1f + 0.9f * (1 - (1f - m_ShotBasePower) * (1f - m_ShotBasePower)));
        float theta = calcTheta(a_OriginPosition, a_TargetPosition, projectileSpeed, a_TakeHighPath);
        // An unreachable target falls back to 45 degrees at the same speed, so the shot still
        // flies but lands short.
        if (theta == 180f)
        {
            theta = ANGLE_OF_LAUNCH;
            Debug.LogError("Out of tower range, increase projectile speed.");
        }

        yAngleRadians = theta * Mathf.PI / 180;
        xVelocity = projectileSpeed * Mathf.Cos(yAngleRadians);
        yVelocty = projectileSpeed * Mathf.Sin(yAngleRadians);

        CreateFlightArc(a_OriginPosition, a_ShotID, a_StartPoint, a_CollisionID);
    }

   
    /// <summary>
    /// Builds a vertical drop that falls 6.4 units per second, ending half a unit above the
    /// terrain. For example, from y 20 over ground at 0 the samples are 13.6, 7.2 and 0.8 at 1 to 3
    /// s, then 0.5 at about 3.05 s. m_Creator must already be set.
    /// </summary>
    public void CalculateFlightArcStraightDown(Vector3 a_OriginPosition, string a_ShotID)
    {
        m_ShotID = a_ShotID;
        m_OwnerID = m_Creator.m_HitPoints.PlayerID;

        m_OriginPoint = a_OriginPosition;

        for (int i = 1; i < MAX_INCREMENTS; ++i)
        {
            float pathLength = i * 6.4F;
            float foundYpos = m_OriginPoint.y - pathLength;

            float heightAtPathPoint = MonoBehaviourSingleton<EnvironmentManager>.Instance.GetHeightPosition(m_OriginPoint.x, m_OriginPoint.z, true);

            if (foundYpos <= heightAtPathPoint + _CollisionDistance)
            {
                m_FlightPath.Add(new KeyValuePair<Vector3, float>(new Vector3(m_OriginPoint.x, heightAtPathPoint + _CollisionDistance, m_OriginPoint.z), (m_OriginPoint.y - heightAtPathPoint - _CollisionDistance) / 6.4F));
                
                break;
            }
            else
            {
                m_FlightPath.Add(new KeyValuePair<Vector3, float>(new Vector3(m_OriginPoint.x, foundYpos, m_OriginPoint.z), (pathLength / 6.4F)));
            }
        }
    }

    /// <summary>
    /// Static preview of a power shot. It repeats the target, speed and angle math but returns
    /// positions only, with no times, collision checks or changes to any instance.
    /// </summary>
    public static List<Vector3> CalculateSimpleFlightArcFromPower(float a_ProjectileSpeed, float a_ProjectileRange, bool a_TakeHighPath, float a_ShotPower, float a_ShotDirection, Vector3 a_OriginPosition, Vector3 a_PowerPosition)
    {

        float yVelocity;
        float xVelocity;
        float yAngleRadians;
        float yRotation = a_ShotDirection;
        float shotDirection = a_ShotDirection;
        a_ShotDirection += 90f;
        if (a_ShotDirection > 360)
        {
            a_ShotDirection -= 360;
        }
        float xScale = Mathf.Cos(a_ShotDirection * Mathf.PI / 180) * -1;
        float zScale = Mathf.Sin(a_ShotDirection * Mathf.PI / 180);
        Vector3 TargetPoint = a_PowerPosition + new Vector3(xScale, 0, zScale) * a_ProjectileRange * a_ShotPower;

        float projectileSpeed = a_ProjectileSpeed * (0.1f + 0.9f * (1 - (1f - a_ShotPower) * (1f - a_ShotPower)));
        float theta = calcTheta(a_OriginPosition, TargetPoint, projectileSpeed, a_TakeHighPath);
        if (theta == 180f)
        {
            theta = ANGLE_OF_LAUNCH;
            Debug.LogError("Out of tower range, increase projectile speed.");
        }

        yAngleRadians = theta * Mathf.PI / 180;
        xVelocity = projectileSpeed * Mathf.Cos(yAngleRadians);
        yVelocity = projectileSpeed * Mathf.Sin(yAngleRadians);

        // This yaw is worked out but not used by the loop below.
        yRotation = shotDirection + 90f;
        if (yRotation > 360)
        {
            yRotation -= 360;
        }

        float xPos = 0;
        float yPos = 0;

        List<Vector3> foundFlightPattern = new List<Vector3>();
        for (int i = 1; i < MAX_INCREMENTS; ++i)
        {
            float pathLength = i * Projectile.INCREMENT_LENGTH;

            xPos = pathLength * xScale;
            yPos = pathLength * zScale;

            // Height = vy·t + ½·g·t² + origin y, with t = distance / horizontal speed.
            float foundYpos = yVelocity * pathLength / xVelocity + 0.5f * EnvironmentManager.CurrentGravity * Mathf.Pow(pathLength / xVelocity, 2) + a_OriginPosition.y;

            float heightAtPathPoint = MonoBehaviourSingleton<EnvironmentManager>.Instance.GetHeightPosition(a_OriginPosition.x + xPos, a_OriginPosition.z + yPos, !(i == 1));

            // The path stops at the first step at or below ground. That step is kept only when the
            // step before it was still above the terrain.
            if (foundYpos <= heightAtPathPoint)
            {
                if (foundFlightPattern.Count > 0)
                {
                    if (foundFlightPattern[foundFlightPattern.Count - 1].y > heightAtPathPoint)
                    {
                        foundFlightPattern.Add(new Vector3(a_OriginPosition.x + xPos, foundYpos, a_OriginPosition.z + yPos));
                    }
                }
                break;
            }
            else
            {
                foundFlightPattern.Add(new Vector3(a_OriginPosition.x + xPos, foundYpos, a_OriginPosition.z + yPos));
            }
        }
        return foundFlightPattern;
    }


    /// <summary>
    /// Samples the arc from step a_StartPoint until it lands, or until a flyer is hit by a
    /// non-builder shot. At each step it adds a timed sample, may hand steering to a seeker,
    /// records flyer contacts and lays wall segments. At landing, builder projectiles check the
    /// tower footprint and resolve wall clashes with other projectiles.
    /// </summary>
    protected void CreateFlightArc(Vector3 a_OriginPosition, string a_ShotID, int a_StartPoint = 1, int a_CollisionID = -1)
    {
        m_ShotID = a_ShotID;
        if( m_Creator != null )
        {
            m_OwnerID = m_Creator.m_HitPoints.PlayerID;
        }

        if (m_AssignColour)
        {
            AssignColour();
        }

        // Online, the caller supplies the collision result. Any id other than -1 marks the throw
        // as failed before sampling starts.
        if (GameManager.Instance.m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
        {
            m_CollisionPoint = a_CollisionID;

            if (m_CollisionPoint != -1)
            {
                m_FailedThrow = true;
                Debug.LogError("failed");
            }
        }

        m_OriginPoint = a_OriginPosition;

        yRotation = m_ShotDirection;
        transform.rotation = Quaternion.Euler(0.0f, yRotation, 0.0f);

        float angle = m_ShotDirection + 90f;
        if (angle > 360)
        {
            angle -= 360;
        }
        float xScale = Mathf.Cos(angle * Mathf.PI / 180) * -1;
        float zScale = Mathf.Sin(angle * Mathf.PI / 180);

        // The time at which vertical speed reaches zero. For example, vy 8 with gravity -10 gives
        // a peak at 0.8 s.
        yArcPeakTime = -yVelocty / EnvironmentManager.CurrentGravity;

        if (m_bSpawnChildInstantly)
        {
            // Instant-spawn projectiles get no path. They report success at the launch point
            // straight away.
            m_ThrowActive = false;
            if (ProjectileFinishedFlight != null)
            {
                ProjectileFinishedFlight(a_OriginPosition, true, yRotation, m_ShotID);
            }
        }
        else
        {
            float xPos = 0.0f;
            float yPos = 0.0f;

            // Stays null until a seeker locks on. After that, its points replace the ballistic
            // horizontal positions for the following samples, and the last position repeats once
            // they run out.
            List<Vector3> collisionPoints = null;
            for (int i = a_StartPoint; i < MAX_INCREMENTS; ++i)
            {
                // For example, with xVelocity 8, step 5 is 8 units out and is timed at 1.0 s.
                float pathLength = i * INCREMENT_LENGTH;
                xPos = pathLength * xScale;
                yPos = pathLength * zScale;

                float foundYpos = GetYPositionAtTime(pathLength / xVelocity);

                // Passes false for the start step only. Every later step passes true.
                float heightAtPathPoint = MonoBehaviourSingleton<EnvironmentManager>.Instance.GetHeightPosition(m_OriginPoint.x + xPos, m_OriginPoint.z + yPos, !(i == a_StartPoint));

                // Landing: the arc has come within _CollisionDistance of the terrain.
                if (foundYpos <= heightAtPathPoint + _CollisionDistance)
                {

                    if (collisionPoints != null)
                    {
                        if (collisionPoints.Count > 0)
                        {
                            // Seeker points carry world x and z in their x and y fields.
                            m_FlightPath.Add(new KeyValuePair<Vector3, float>(new Vector3(collisionPoints[0].x, foundYpos, collisionPoints[0].y), GetTimeAtPositionX(pathLength)));
                            collisionPoints.RemoveAt(0);
                        }
                        else
                        {
                            m_FlightPath.Add(new KeyValuePair<Vector3, float>(m_FlightPath[m_FlightPath.Count - 1].Key, GetTimeAtPositionX(pathLength)));
                        }
                    }
                    else
                    {
                        // A landing sample is placed on the terrain surface. It is left out when
                        // the previous sample was already at or below the landing height.
                        if (m_FlightPath.Count == 0 || m_FlightPath[m_FlightPath.Count - 1].Key.y > heightAtPathPoint + _CollisionDistance)
                        {
                            m_FlightPath.Add(new KeyValuePair<Vector3, float>(new Vector3(m_OriginPoint.x + xPos, heightAtPathPoint, m_OriginPoint.z + yPos), GetTimeAtPositionX(pathLength)));
                        }
                    }

                    if (m_BuilderEffect != null)
                    {
                        if (!m_FailedThrow)
                        {
                            List<Point> listOfCollidedPoints = null;
                            // The first three steps also pass the creator's own occupied map
                            // points to the footprint check. Later steps pass null.
                            if (i > 3)
                            {
                                listOfCollidedPoints = MonoBehaviourSingleton<EnvironmentManager>.Instance.CheckCollision(m_OriginPoint.x + xPos, m_OriginPoint.z + yPos, new Vector2(m_BuilderEffect.m_TowerToBuildPrefab.m_xLength, m_BuilderEffect.m_TowerToBuildPrefab.m_zLength), angle, null);
                            }
                            else
                            {
                                listOfCollidedPoints = MonoBehaviourSingleton<EnvironmentManager>.Instance.CheckCollision(m_OriginPoint.x + xPos, m_OriginPoint.z + yPos, new Vector2(m_BuilderEffect.m_TowerToBuildPrefab.m_xLength, m_BuilderEffect.m_TowerToBuildPrefab.m_zLength), angle, m_Creator.m_CollisionMapPoints);
                            }
                            // A null footprint result means the tower cannot be placed here. That
                            // fails the throw only when collisions are computed locally. Otherwise
                            // an empty list keeps the maps aligned with the steps.
                            if (listOfCollidedPoints == null && m_CalcCollisionsLocally)
                            {
                                m_FailedThrow = true;
                                m_CollisionPoint = i;
                                m_CollisionMaps = null;
                            }
                            else
                            {
                                if (listOfCollidedPoints == null)
                                {
                                    listOfCollidedPoints = new List<Point>();
                                }
                                m_CollisionMaps.Add(listOfCollidedPoints);
                            }
                        }

                        // Wall clash check against every other registered projectile that also
                        // builds walls. Sample pairs within 1 unit of each other horizontally
                        // (squared distance ≤ 1) count as crossing.
                        for (int j = 0; j < GameManager.Instance.m_Projectiles.Count; ++j)
                        {
                            if (GameManager.Instance.m_Projectiles[j] != this && GameManager.Instance.m_Projectiles[j].m_BuilderEffect != null && m_BuilderEffect.m_BuildWalls && GameManager.Instance.m_Projectiles[j].m_BuilderEffect.m_BuildWalls)
                            {
                                for (int k = 0; k < m_FlightPath.Count; ++k)
                                {
                                    // Samples past an earlier failure point on either path are
                                    // ignored.
                                    if (m_FailedThrow && k >= m_CollisionPoint)
                                    {
                                        break;
                                    }

                                    for (int l = 0; l < GameManager.Instance.m_Projectiles[j].m_FlightPath.Count; ++l)
                                    {
                                        if (GameManager.Instance.m_Projectiles[j].m_FailedThrow && l >= GameManager.Instance.m_Projectiles[j].m_CollisionPoint)
                                        {
                                            break;
                                        }

                                        if ((new Vector3(m_FlightPath[k].Key.x, 0, m_FlightPath[k].Key.z) - new Vector3(GameManager.Instance.m_Projectiles[j].m_FlightPath[l].Key.x, 0, GameManager.Instance.m_Projectiles[j].m_FlightPath[l].Key.z)).sqrMagnitude <= 1f)
                                        {
                                            // Crossings less than 0.8 s apart: the wall that
                                            // arrives later loses. Heights within 0.5 of each
                                            // other destroy the wall as it drops, otherwise it is
                                            // destroyed on landing.
                                            if (Mathf.Abs(m_FlightPath[k].Value - GameManager.Instance.m_Projectiles[j].m_FlightPath[l].Value) < 0.8f)
                                            {
                                                if (m_FlightPath[k].Value > GameManager.Instance.m_Projectiles[j].m_FlightPath[l].Value)
                                                {
                                                    if (m_CalcCollisionsLocally)
                                                    {
                                                        m_FailedThrow = true;
                                                        m_CollisionPoint = k;
                                                        m_CollisionMaps = null;
                                                    }
                                                    if (k < m_BuilderEffect.m_DropWalls.Count)
                                                    {
                                                        if (Mathf.Abs(m_FlightPath[k].Key.y - GameManager.Instance.m_Projectiles[j].m_FlightPath[l].Key.y) < 0.5f)
                                                        {
                                                            m_BuilderEffect.m_DropWalls[k].m_DestroyOnDrop = m_CalcCollisionsLocally;
                                                        }
                                                        else
                                                        {
                                                            m_BuilderEffect.m_DropWalls[k].m_DestroyOnLanding = m_CalcCollisionsLocally;
                                                        }
                                                    }
                                                    // This projectile lost, so path building stops here.
                                                    return;
                                                }
                                                else
                                                {
                                                    if (m_CalcCollisionsLocally)
                                                    {
                                                        GameManager.Instance.m_Projectiles[j].m_FailedThrow = true;
                                                        GameManager.Instance.m_Projectiles[j].m_CollisionPoint = l;
                                                        GameManager.Instance.m_Projectiles[j].m_CollisionMaps = null;
                                                    }
                                                    if (l != GameManager.Instance.m_Projectiles[j].m_FlightPath.Count - 1 && k < GameManager.Instance.m_Projectiles[j].m_BuilderEffect.m_DropWalls.Count && GameManager.Instance.m_Projectiles[j].m_BuilderEffect.m_DropWalls.Count > k)
                                                    {
                                                        if (Mathf.Abs(m_FlightPath[k].Key.y - GameManager.Instance.m_Projectiles[j].m_FlightPath[l].Key.y) < 0.5f)
                                                        {
                                                            GameManager.Instance.m_Projectiles[j].m_BuilderEffect.m_DropWalls[k].m_DestroyOnDrop = true;
                                                        }
                                                        else
                                                        {
                                                            GameManager.Instance.m_Projectiles[j].m_BuilderEffect.m_DropWalls[k].m_DestroyOnLanding = true;
                                                        }
                                                    }
                                                    // The other projectile lost. Scanning moves on to
                                                    // this projectile's next sample.
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                // Crossings at least 0.8 s apart only clash when the
                                                // heights differ by more than 1 unit. The wall that
                                                // passes lower loses.
                                                if (Mathf.Abs(m_FlightPath[k].Key.y - GameManager.Instance.m_Projectiles[j].m_FlightPath[l].Key.y) > 1.0f)
                                                {
                                                    if (m_FlightPath[k].Key.y < GameManager.Instance.m_Projectiles[j].m_FlightPath[l].Key.y)
                                                    {
                                                        if (m_CalcCollisionsLocally)
                                                        {
                                                            GameManager.Instance.m_Projectiles[j].m_FailedThrow = true;
                                                            GameManager.Instance.m_Projectiles[j].m_CollisionPoint = l;
                                                            GameManager.Instance.m_Projectiles[j].m_CollisionMaps = null;
                                                        }
                                                        if (l != GameManager.Instance.m_Projectiles[j].m_FlightPath.Count - 1 && GameManager.Instance.m_Projectiles[j].m_BuilderEffect.m_DropWalls.Count > k)
                                                        {
                                                            GameManager.Instance.m_Projectiles[j].m_BuilderEffect.m_DropWalls[k].m_DestroyOnLanding = m_CalcCollisionsLocally;
                                                        }

                                                        break;
                                                    }
                                                    else
                                                    {
                                                        if (m_CalcCollisionsLocally)
                                                        {
                                                            m_FailedThrow = true;
                                                            m_CollisionPoint = k;
                                                            m_CollisionMaps = null;
                                                        }
                                                        if (k != m_FlightPath.Count - 1)
                                                        {
                                                            m_BuilderEffect.m_DropWalls[k].m_DestroyOnLanding = m_CalcCollisionsLocally;
                                                        }
                                                        return;
                                                    }
                                                }
                                                else//Heights are the same the two dropwalls are parrell to areach other and needs to be removed.
                                                {
                                                    if (m_CalcCollisionsLocally)
                                                    {
                                                        m_FailedThrow = true;
                                                        m_CollisionPoint = k;
                                                        m_CollisionMaps = null;
                                                    }
                                                    if (k != m_FlightPath.Count - 1)
                                                    {
                                                        m_BuilderEffect.m_DropWalls[k].m_DestroyOnDrop = m_CalcCollisionsLocally;

                                                    }
                                                    if (m_CalcCollisionsLocally)
                                                    {
                                                        GameManager.Instance.m_Projectiles[j].m_FailedThrow = true;
                                                        GameManager.Instance.m_Projectiles[j].m_CollisionPoint = l;
                                                        GameManager.Instance.m_Projectiles[j].m_CollisionMaps = null;
                                                    }
                                                    if (l != GameManager.Instance.m_Projectiles[j].m_FlightPath.Count - 1 && GameManager.Instance.m_Projectiles[j].m_BuilderEffect.m_DropWalls.Count > k)
                                                    {
                                                        GameManager.Instance.m_Projectiles[j].m_BuilderEffect.m_DropWalls[k].m_DestroyOnLanding = m_CalcCollisionsLocally;
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The path ends at the first ground contact.
                    return;
                }
                else
                {
                    if (collisionPoints != null)
                    {
                        if (collisionPoints.Count > 0)
                        {
                            m_FlightPath.Add(new KeyValuePair<Vector3, float>(new Vector3(collisionPoints[0].x, foundYpos, collisionPoints[0].y), GetTimeAtPositionX(pathLength)));
                            collisionPoints.RemoveAt(0);
                        }
                        else
                        {
                            m_FlightPath.Add(new KeyValuePair<Vector3, float>(m_FlightPath[m_FlightPath.Count - 1].Key, GetTimeAtPositionX(pathLength)));
                        }
                    }
                    else
                    {
                        m_FlightPath.Add(new KeyValuePair<Vector3, float>(new Vector3(m_OriginPoint.x + xPos, foundYpos, m_OriginPoint.z + yPos), GetTimeAtPositionX(pathLength)));
                    }

                    // A seeker takes over at most once, on the first airborne sample that is at
                    // least m_MinHeightForSeeking above the terrain.
                    if (m_SeekerEffect != null && collisionPoints == null && m_SeekerEffect.m_MinHeightForSeeking <= foundYpos - MonoBehaviourSingleton<EnvironmentManager>.Instance.GetHeightPosition(m_OriginPoint.x + xPos, m_OriginPoint.z + yPos, true))
                    {
                        collisionPoints = m_SeekerEffect.FindTarget(new Vector3(m_OriginPoint.x + xPos, foundYpos, m_OriginPoint.z + yPos), m_Creator, yRotation);
                    }


                    for (int j = 0; j < GameManager.GetInstance().m_FlyingList.Count; ++j)
                    {
                        if (m_Creator != GameManager.GetInstance().m_FlyingList[j].TN_Building)
                        {
                            // The flyer's predicted position at the moment this sample is reached,
                            // raised by 2 units. The red line is only a debug marker.
                            Vector3 VisualPos = GameManager.GetInstance().m_FlyingList[j].GetPosFromCurrentPosAndTime(GetTimeAtPositionX(pathLength));
                            VisualPos.y = VisualPos.y + 2f;
                            Debug.DrawLine(VisualPos, VisualPos + Vector3.up, Color.red, 15);

                            // A hit when the distance to the flyer minus its collide radius is
                            // under 1. Non-builder shots stop their path at the first hit, while
                            // builders keep flying.
                            if (( VisualPos - new Vector3(m_OriginPoint.x + xPos, foundYpos, m_OriginPoint.z + yPos) ).magnitude - GameManager.GetInstance().m_FlyingList[j].TN_Building.m_CollideRadius < 1)
                            {
                                m_Collisions.Add(new KeyValuePair<Vector3, FlyerBehaviour>(new Vector3(m_OriginPoint.x + xPos, foundYpos, m_OriginPoint.z + yPos), GameManager.GetInstance().m_FlyingList[j]));
                                if (m_BuilderEffect == null)
                                {
                                    return;
                                }
                            }
                        }
                    }
                    if (m_BuilderEffect != null && m_BuilderEffect.m_BuildWalls)
                    {
                        // Online, earlier failure flags are cleared here, so wall segments keep
                        // being checked.
                        m_FailedThrow = m_FailedThrow && m_CalcCollisionsLocally;
                        if (!m_FailedThrow)
                        {
                            List<Point> listOfCollidedPoints = null;
                            if (i > 3)
                            {
                                listOfCollidedPoints = MonoBehaviourSingleton<EnvironmentManager>.Instance.CheckCollision(m_OriginPoint.x + xPos, m_OriginPoint.z + yPos, new Vector2(INCREMENT_LENGTH, .4f), angle, null);
                            }
                            else
                            {
                                listOfCollidedPoints = MonoBehaviourSingleton<EnvironmentManager>.Instance.CheckCollision(m_OriginPoint.x + xPos, m_OriginPoint.z + yPos, new Vector2(INCREMENT_LENGTH, .4f), angle, m_Creator.m_CollisionMapPoints);
                            }
                            if (listOfCollidedPoints == null && m_CalcCollisionsLocally)
                            {
                                m_FailedThrow = true;
                                m_CollisionPoint = i;
                                m_CollisionMaps = null;
                                // The first blocked segment is set up as failed. Segments set up
                                // after that are marked unfailed, as the other branch below shows.
                                m_BuilderEffect.SetupWall(new Vector3(m_OriginPoint.x + xPos, foundYpos, m_OriginPoint.z + yPos), yRotation, true);
                            }
                            else
                            {
                                if (listOfCollidedPoints == null)
                                {
                                    listOfCollidedPoints = new List<Point>();
                                }
                                m_CollisionMaps.Add(listOfCollidedPoints);
                                m_BuilderEffect.SetupWall(new Vector3(m_OriginPoint.x + xPos, foundYpos, m_OriginPoint.z + yPos), yRotation, false);
                            }
                        }
                        else
                        {
                            m_BuilderEffect.SetupWall(new Vector3(m_OriginPoint.x + xPos, foundYpos, m_OriginPoint.z + yPos), yRotation, false);
                        }

                    }
                }
            }
        }
    }

    /// <summary>
    /// Tints every material with a _Color property, on all child renderers, to the creator's team
    /// colour. Needs m_Creator.
    /// </summary>
    void AssignColour()
    {
        Renderer[] Rendererlist = gameObject.GetComponentsInChildren<Renderer>();

        List<Material> FoundMats = new List<Material>();
        for (int i = 0; i < Rendererlist.Length; i++)
        {
            if (Rendererlist[i] != null)
            {
                for (int j = 0; j < Rendererlist[i].materials.Length; j++)
                {
                    Material Mat = Rendererlist[i].materials[j];
                    if (Mat != null)
                    {
                        FoundMats.Add(Mat);
                    }
                }
            }
        }


        for (int i = 0; i < FoundMats.Count; i++)
        {
            if( FoundMats[i] != null )
            {
                if( FoundMats[i].HasProperty("_Color") )
                {
                    FoundMats[i].SetColor("_Color", (Color)TeamColorPicker.GetPlayerColor(m_Creator.m_PieceColor, m_Creator.m_RaceType));
                }
            }
        }
    }

    /// <summary>
    /// A horizontal launch at zero elevation from step 0, so the first sample sits at the origin
    /// with time 0. Peak events are suppressed by marking the peak as already triggered.
    /// </summary>
    public void CalculateClusterPath(float a_ProjectileSpeed, float a_ShotDirection, Vector3 a_OriginPosition, string a_ShotID)
    {
        yArcPeakTime = 0;
        m_PeakTriggered = true;
        m_CurrentPathPoint = 0;

        CalculateFlightArcFromAngle(a_ProjectileSpeed, 0, a_ShotDirection, a_OriginPosition, a_ShotID, 0);
    }

    /// <summary>
    /// The same as the overload above, but with a given elevation angle. The peak event stays
    /// suppressed.
    /// </summary>
    public void CalculateClusterPath(float a_ProjectileSpeed, float a_ShotElevation, float a_ShotDirection, Vector3 a_OriginPosition, string a_ShotID)
    {
        yArcPeakTime = 0;
        m_PeakTriggered = true;
        m_CurrentPathPoint = 0;

        CalculateFlightArcFromAngle(a_ProjectileSpeed, a_ShotElevation, a_ShotDirection, a_OriginPosition, a_ShotID, 0);
    }

    /// <summary>
    /// Height at time t is origin y + vy·t + ½·g·t². For example, vy 8, g -10 and t 1 give 3 units
    /// above the origin.
    /// </summary>
    public float GetYPositionAtTime(float a_Time)
    {
        float yAltmod = yVelocty * a_Time + 0.5f * EnvironmentManager.CurrentGravity * Mathf.Pow(a_Time, 2);
        return yAltmod + m_OriginPoint.y;
    }

    /// <summary>
    /// Converts a horizontal distance to time at the current xVelocity, then to height.
    /// </summary>
    public float GetYPositionAtXPos(float xPos)
    {
        float time = xPos / xVelocity;
        return GetYPositionAtTime(time);
    }

    public float GetXPositionAtTime(float a_Time)
    {
        return (xVelocity * a_Time);
    }
    
    public float GetTimeAtPositionX(float a_X)
    {
        return a_X / xVelocity;
    }

    public event System.Action m_OnDestroyedByEnemyEvent;

    /// <summary>
    /// Notifies listeners once, then drops them all, so later calls do nothing.
    /// </summary>
    public void OnDestroyedByEnemy()
    {
        if (m_OnDestroyedByEnemyEvent != null)
        {
            m_OnDestroyedByEnemyEvent();
        }
        m_OnDestroyedByEnemyEvent = null;
    }

    /// <summary>
    /// Writes the flight state in a fixed order: origin x, y, z, yaw, both velocities, owner, shot
    /// id, flight time, creator tower id and identity. Needs m_Creator.
    /// </summary>
    public void SerializeProjectile(UnitySerializer a_US)
    {
        a_US.Serialize(m_OriginPoint.x);
        a_US.Serialize(m_OriginPoint.y);
        a_US.Serialize(m_OriginPoint.z);
        a_US.Serialize(m_ShotDirection);
        a_US.Serialize(xVelocity);
        a_US.Serialize(yVelocty);
        a_US.Serialize(m_OwnerID);
        a_US.Serialize(m_ShotID);
        a_US.Serialize(m_FlightTime);
        a_US.Serialize(m_Creator.m_TowerID);
        a_US.Serialize((int)m_ProjectileIdentity);

    }

    /// <summary>
    /// Rebuilds a flight from saved state. It restores the velocities directly, without solving an
    /// angle, looks up the creator, regenerates the path, then fast-forwards to the saved flight
    /// time.
    /// </summary>
    public void LoadProjectileSettings(Vector3 a_OriginPoint, float a_ShotDirection, float a_XVel, float a_YVel, int a_OwnerID, string a_CreatorID, string a_ShotID, float a_FlightTime)
    {
        m_OriginPoint = a_OriginPoint;
        m_ShotDirection = a_ShotDirection;
        xVelocity = a_XVel;
        yVelocty = a_YVel;
        m_OwnerID = a_OwnerID;
        m_ShotID = a_ShotID;
        m_FlightTime = a_FlightTime;
        // Tower lookup is indexed by owner id minus one, so owner ids here start at 1.
        m_Creator = GameManager.Instance.m_TowerReferences[m_OwnerID - 1][a_CreatorID];

        // CreateFlightArc appends to m_FlightPath, so the list should be empty before loading.
        CreateFlightArc(m_OriginPoint, m_ShotID);



        // Moves forward at most one sample per pass, raising PathPointReached for each sample
        // already passed. The Count passes bound the fast-forward.
        for (int i = 0; i < m_FlightPath.Count; i++)
        {
            if (m_FlightPath[m_CurrentPathPoint].Value - .05F <= m_FlightTime && m_FlightPath.Count > m_CurrentPathPoint + 1)
            {
                if (PathPointReached != null)
                {
                    PathPointReached(new KeyValuePair<Vector3, Vector3>(m_FlightPath[m_CurrentPathPoint].Key, m_FlightPath[m_CurrentPathPoint + 1].Key), m_CurrentPathPoint + 1, m_FlightPath.Count, yRotation);
                }
                m_CurrentPathPoint++;
            }
        }

        // Places the object just after the previous sample, a frame's share of the way toward the
        // current one. At index 0 the origin stands in for the previous sample.
        float delta = m_FlightPath[m_CurrentPathPoint].Value - m_FlightTime;
        float t = Time.deltaTime / (delta);
        if (t < 0)
        {
            t = 1;
        }
        if (m_CurrentPathPoint > 0)
        {
            transform.position = Vector3.Lerp(m_FlightPath[m_CurrentPathPoint - 1].Key, m_FlightPath[m_CurrentPathPoint].Key, t);
        }
        else
        {
            transform.position = Vector3.Lerp(m_OriginPoint, m_FlightPath[m_CurrentPathPoint].Key, t);
        }
    }

    /// <summary>
    /// Jumps playback to a given time on an existing path, raising the same catch-up events as on
    /// load. With an empty path, only the time is stored.
    /// </summary>
    public void SetFlightTime(float a_FlightTime)
    {
        m_FlightTime = a_FlightTime;

        if (m_FlightPath.Count > 0)
        {
            for (int i = 0; i < m_FlightPath.Count; i++)
            {
                if (m_FlightPath[m_CurrentPathPoint].Value - .05F <= m_FlightTime && m_FlightPath.Count > m_CurrentPathPoint + 1)
                {
                    if (PathPointReached != null)
                    {
                        PathPointReached(new KeyValuePair<Vector3, Vector3>(m_FlightPath[m_CurrentPathPoint].Key, m_FlightPath[m_CurrentPathPoint + 1].Key), m_CurrentPathPoint + 1, m_FlightPath.Count, yRotation);
                    }
                    m_CurrentPathPoint++;
                }
            }
            float delta = m_FlightPath[m_CurrentPathPoint].Value - m_FlightTime;
            float t = Time.deltaTime / (delta);
            if (t < 0)
            {
                t = 1;
            }
            if (m_CurrentPathPoint > 0)
            {
                transform.position = Vector3.Lerp(m_FlightPath[m_CurrentPathPoint - 1].Key, m_FlightPath[m_CurrentPathPoint].Key, t);
            }
            else
            {
                transform.position = Vector3.Lerp(m_OriginPoint, m_FlightPath[m_CurrentPathPoint].Key, t);
            }
        }
    }

}
