/*
 * Animates a flinging tower through aiming and firing. Callers use AimTower or AimTowerAtPosition
 * to set a target world yaw and a 0–1 power, and StartAiming, StartFiring and StartIdling to
 * switch m_State and restart the AnimateTower coroutine. That coroutine plays the clip for each
 * state and advances on its own, from aiming start to the aiming loop, and from fire through a
 * reset delay back to idle. Each frame, LateUpdate turns the rotate transform toward the aim yaw
 * and the pitch transform toward the power; once aiming ends, it waits 0.35 s and eases the yaw
 * back to zero.
 */
using System.Collections;
using UnityEngine;

public class FlingerAnimator : MonoBehaviour
{
    protected enum TowerStates
    {
        IDLE,
        AIMING_START,
        AIMING_LOOPING,
        FIRE,
        FIRED_DELAY,

        INIT,
    }

    protected Transform m_Transform = null;
    /// <summary>
    /// INIT is not IDLE, so aiming cannot start until StartIdling or a finished fire cycle sets
    /// IDLE.
    /// </summary>
    protected TowerStates m_State = TowerStates.INIT;

    public string m_AnimationIdle = null;
    public string m_AnimationStartAiming = null;
    public string m_AnimationAimingLoop = null;
    public string m_AnimationFling = null;
    public Animation m_FlingAnimation = null;

    public Transform m_FlingerTransform_Rotate = null;
    public Transform m_FlingerTransform_Pitch = null;
    public bool m_rotateWhenAiming = true;
    public bool m_pitchWhenAiming = true;
    public float m_FlingerRotationOffset = 0.0f;
    public float m_FlingerMinPitch = 0.0f;
    public float m_FlingerMaxPitch = 45.0f;

    public GameObject m_MuzzleEffectPrefab = null;
    
    public float m_ResetDelayAfterFlinging = 2.0f;
    
    public AudioClip m_SFX_Shoot = null;
    public AudioClip m_SFX_Aim = null;
    public float m_SFX_ShootDelay = 0.35f;

    protected bool m_isAiming = false;
    /// <summary>
    /// Current smoothed world yaw in degrees that LateUpdate writes to the rotate transform; zero
    /// means back at rest.
    /// </summary>
    protected float m_OldAimAngleY = 0.0f;
    protected float m_AimAngleY = 0.0f;
    /// <summary>
    /// Fraction between m_FlingerMinPitch and m_FlingerMaxPitch; Mathf.Lerp clamps it to 0–1 when
    /// it is used.
    /// </summary>
    protected float m_AimPower = 0.0f;
    /// <summary>
    /// Taken from Hitpoints in Awake; stays -1 if there is none, and is passed to the 2D sound
    /// call.
    /// </summary>
    protected int m_PlayerID = -1;

    /// <summary>
    /// Counts up to 0.35 s after aiming stops, before the yaw return begins; reset on every aiming
    /// frame.
    /// </summary>
    protected float preFlingTimer = 0.0f;

    protected void Awake()
    {
        m_Transform = transform;

        Hitpoints hp = gameObject.GetComponent<Hitpoints>();
        if (hp != null)
        {
            m_PlayerID = hp.PlayerID;
        }
    }

    /// <summary>
    /// Each pass handles m_State. AIMING_START and FIRE set the next state and break to loop again,
    /// while IDLE and AIMING_LOOPING start a looping clip and end the coroutine.
    /// </summary>
    protected IEnumerator AnimateTower()
    {
        while (true)
        {
            switch (m_State)
            {
                case TowerStates.IDLE:
                // default also catches INIT.
                default:
                    {
                        m_isAiming = false;

                        // Animation's indexer gives null for an unknown clip name, and the check
                        // then skips playing.
                        if (m_FlingAnimation != null && m_AnimationIdle != string.Empty && m_FlingAnimation[m_AnimationIdle])
                        {
                            m_FlingAnimation.Play(m_AnimationIdle);
                            m_FlingAnimation.wrapMode = WrapMode.Loop;
                        }
                        yield break;
                    }
                case TowerStates.AIMING_START:
                    {
                        if (m_FlingAnimation != null)
                        {
                            if (m_AnimationStartAiming != string.Empty)
                            {
                                if (m_FlingAnimation[m_AnimationStartAiming])
                                {
                                    m_FlingAnimation.Play(m_AnimationStartAiming);
                                    m_FlingAnimation.wrapMode = WrapMode.Once;
                                    // Waits for the clip's length, so the loop starts only after
                                    // the intro has played.
                                    yield return new WaitForSeconds(m_FlingAnimation[m_AnimationStartAiming].length);
                                }
                            }
                            else
                            {
                                // With no intro clip configured, the current clip is stopped and
                                // aiming loops at once.
                                m_FlingAnimation.Stop();
                            }
                        }

                        m_State = TowerStates.AIMING_LOOPING;
                        break;
                    }
                case TowerStates.AIMING_LOOPING:
                    {
                        if (m_FlingAnimation != null)
                        {
                            if (m_AnimationAimingLoop != string.Empty)
                            {
                                if (m_FlingAnimation[m_AnimationAimingLoop])
                                {
                                    m_FlingAnimation.Play(m_AnimationAimingLoop);
                                    m_FlingAnimation.wrapMode = WrapMode.Loop;
                                }
                            }
                            else
                            {
                                m_FlingAnimation.Stop();
                            }
                        }

                        yield break;
                    }
                case TowerStates.FIRE:
                    {
                        if (m_FlingAnimation != null && m_AnimationFling != string.Empty && m_FlingAnimation[m_AnimationFling])
                        {
                            m_FlingAnimation.Play(m_AnimationFling);
                            m_FlingAnimation.wrapMode = WrapMode.Once;
                            yield return new WaitForSeconds(m_FlingAnimation[m_AnimationFling].length);
                        }

                        // m_isAiming is cleared after the fling clip, so LateUpdate starts the yaw
                        // return while the reset delay runs.
                        m_State = TowerStates.FIRED_DELAY;
                        m_isAiming = false;
                        yield return new WaitForSeconds(m_ResetDelayAfterFlinging);
                        // Back in IDLE, the next loop pass plays the idle clip and ends the
                        // coroutine.
                        m_State = TowerStates.IDLE;
                        break;
                    }
            }
        }
    }

    public void AimTower(float a_Angle, float a_Power)
    {
        // On the first aim from IDLE, the rotate transform's current world yaw minus the offset
        // becomes the starting point for smoothing; LateUpdate applies the same formula in
        // reverse.
        if (m_AnimationIdle != null && m_FlingAnimation != null && m_State == TowerStates.IDLE && m_FlingerTransform_Rotate != null)
        {
            m_FlingAnimation.Stop();
            m_OldAimAngleY = Mathf.Repeat(m_FlingerTransform_Rotate.localRotation.eulerAngles.y + m_Transform.eulerAngles.y - m_FlingerRotationOffset, 360f);

            // Repeat keeps the world yaw in [0, 360), so these wraps rarely apply; it keeps the
            // angle in range for the lerp.
            if (m_OldAimAngleY > 360f)
            {
                m_OldAimAngleY = 0f;
            }
            else if (m_OldAimAngleY < 0f)
            {
                m_OldAimAngleY = 360f;
            }
        }

        // a_Angle is a world yaw in degrees and a_Power the pitch fraction; LateUpdate reads both
        // every frame while aiming.
        m_isAiming = true;
        m_AimAngleY = a_Angle;
        m_AimPower = a_Power;

        //Start Animation for Aiming
        if (m_FlingAnimation != null && m_State == TowerStates.IDLE)
        {
            // Only from IDLE; repeated aim calls while already aiming just update the target.
            StartAiming();
        }
    }

    public void AimTowerAtPosition(Vector3 a_TargetPoint)
    {
        if (m_AnimationIdle != null && m_FlingAnimation != null && m_State == TowerStates.IDLE)
        {
            m_FlingAnimation.Stop();
            // Requires m_FlingerTransform_Rotate and m_FlingerTransform_Pitch to be assigned,
            // since both are read here and below.
            m_OldAimAngleY = Mathf.Repeat(m_FlingerTransform_Rotate.localRotation.eulerAngles.y + m_Transform.eulerAngles.y - m_FlingerRotationOffset, 360f);
        }

        m_isAiming = true;

        Quaternion aimRot = Quaternion.LookRotation(a_TargetPoint - m_FlingerTransform_Rotate.position, Vector3.up);
        // Takes the look rotation's yaw in degrees.
        m_AimAngleY = aimRot.eulerAngles.y;
        // Power is the elevation angle as a fraction of 90 degrees. A target 5 units above and 10
        // away gives asin(0.5) = 30 degrees, so about 0.33; targets below give a negative value,
        // which the pitch lerp clamps to the minimum.
        m_AimPower = Mathf.Rad2Deg * Mathf.Asin((a_TargetPoint.y - m_FlingerTransform_Pitch.position.y) / Vector3.Distance(m_FlingerTransform_Pitch.position, a_TargetPoint)) / 90.0f;

        //Start Animation for Aiming
        if (m_FlingAnimation != null && m_State == TowerStates.IDLE)
        {
            StartAiming();
        }
    }

    protected void LateUpdate()
    {
        bool updateRotation = false;

        if (m_isAiming == true)
        {
            //Aim Tower
            if (m_FlingerTransform_Rotate != null && m_rotateWhenAiming == true)
            {
                // LerpAngle takes the short way round, closing about 7 × deltaTime of the gap per
                // frame; the wraps below keep the value within 0–360.
                m_OldAimAngleY = Mathf.LerpAngle(m_OldAimAngleY, m_AimAngleY, 7f * Time.deltaTime);

                if (m_OldAimAngleY > 360)
                {
                    m_OldAimAngleY = 0;
                }
                else if (m_OldAimAngleY < 0)
                {
                    m_OldAimAngleY = 360;
                }

                updateRotation = true;
            }

            if (m_FlingerTransform_Pitch != null && m_pitchWhenAiming == true)
            {
                // The target pitch lies m_AimPower of the way from minimum to maximum pitch and is
                // approached at the same 7 × deltaTime rate.
                m_FlingerTransform_Pitch.localRotation = Quaternion.Lerp(m_FlingerTransform_Pitch.localRotation, Quaternion.Euler(Mathf.Lerp(m_FlingerMinPitch, m_FlingerMaxPitch, m_AimPower), m_FlingerTransform_Pitch.localRotation.y, m_FlingerTransform_Pitch.localRotation.z), 7f * Time.deltaTime);
            }

            preFlingTimer = 0f;
        }
        //Reset Tower Aim
        else if (m_OldAimAngleY != 0.0f)
        {
            // Any non-zero yaw after aiming keeps this branch running until the snap below sets it
            // to exactly 0.
            updateRotation = true;

            if (m_FlingAnimation != null && m_AnimationIdle != string.Empty && m_FlingAnimation[m_AnimationIdle])
            {
                // Holds the idle clip at its first frame while the turret swings back.
                m_FlingAnimation[m_AnimationIdle].time = 0f;
            }

            if (preFlingTimer >= 0.35f)
            {
                // After the 0.35 s pause, the yaw eases toward 0 through Hermite; at 60 fps, t =
                // 0.05 maps to about 0.007, so each frame moves under 1% of the remaining angle.
                m_OldAimAngleY = Hermite(m_OldAimAngleY, 0.0f, 3.0f * Time.deltaTime);
            }
            else
            {
                preFlingTimer = preFlingTimer + Time.deltaTime;
            }
        }

        if (updateRotation == true)
        {
            float angleOffset = m_OldAimAngleY + m_Transform.eulerAngles.y - m_FlingerRotationOffset;
            float ang = 0.25f; //This will clamp weirdness do to floats going in really small decimal precision ( assigning a float to transform rotation euler creates funky ass results )
            
            // Using the aim angle to lock onto 0 when euler angle offsets are 
            // surpassing the exit threshold for m_isAiming.
            if (m_isAiming == false)
            {
                // A yaw within 0.25 degrees of 0 or ±360 counts as home and is set to exactly 0,
                // which ends the reset branch; tiny float remainders would otherwise keep it
                // running.
                if (m_OldAimAngleY < ang && m_OldAimAngleY > -ang || (m_OldAimAngleY > 360f - ang && m_OldAimAngleY < 360f + ang || m_OldAimAngleY > -360f - ang && m_OldAimAngleY < -360f + ang))
                {
                    m_OldAimAngleY = 0;
                }
            }

            updateRotation = false;
            Vector3 localEuler = m_FlingerTransform_Rotate.localRotation.eulerAngles;
            // Converts the world yaw back to local by removing the tower's own yaw and adding the
            // offset, the inverse of the capture in AimTower; X and Z keep their current values.
            m_FlingerTransform_Rotate.localRotation = Quaternion.Euler(localEuler.x, m_OldAimAngleY - m_Transform.eulerAngles.y + m_FlingerRotationOffset, localEuler.z);
        }
    }

    /// <summary>
    /// Smoothstep: t is shaped by 3t² − 2t³ before lerping, so 0.5 stays 0.5 but 0.1 becomes 0.028.
    /// </summary>
    public static float Hermite(float start, float end, float t)
    {
        return Mathf.Lerp(start, end, t * t * (3.0f - 2.0f * t));
    }

    public void StartIdling()
    {
        // Ignored while firing, so the fire cycle finishes on its own; from any other state it
        // stops running coroutines, including pending sounds, and plays idle.
        if (m_State == TowerStates.IDLE || m_State == TowerStates.FIRE || m_State == TowerStates.FIRED_DELAY)
            return;

        StopAllCoroutines();
        m_State = TowerStates.IDLE;

        if (m_FlingAnimation != null)
        {
            StartCoroutine(AnimateTower());
        }
    }

    public void StartAiming()
    {
        // Starts only from IDLE; the aim sound plays with no delay.
        if (m_State != TowerStates.IDLE)
            return;

        StopAllCoroutines();
        m_State = TowerStates.AIMING_START;
        StartCoroutine(DelayedAudio(m_SFX_Aim));

        if (m_FlingAnimation != null)
        {
            StartCoroutine(AnimateTower());
        }
    }

    public void StartFiring()
    {
        // Fires from any state except FIRE itself, cutting off aiming or a running reset delay.
        // The coroutine starts even without an Animation, since FIRE still runs the delay and
        // returns to IDLE.
        if (m_State == TowerStates.FIRE)
            return;

        StopAllCoroutines();
        m_State = TowerStates.FIRE;
        StartCoroutine(DelayedAudio(m_SFX_Shoot,m_SFX_ShootDelay));

        StartCoroutine(AnimateTower());
    }

    protected IEnumerator DelayedAudio(AudioClip a_Clip, float a_Delay = 0.0f)
    {
        yield return new WaitForSeconds(a_Delay);

        // Split screen uses a 2D sound routed by player ID; otherwise the clip plays at the
        // tower's position.
        if (GameManager.Instance.IsInSplitScreenMode())
        {
            E3CrappySoundManager.Play2DSound(a_Clip, m_PlayerID);
        }
        else
        {
            E3CrappySoundManager.Play3DSound(a_Clip, m_Transform.position);
        }
    }
    
    public void ChangeFlingAnimation( string a_Animation )
    {
        // Takes effect on the next FIRE pass; an empty string skips the fling clip and goes
        // straight to the delay.
        m_AnimationFling = a_Animation;
    }
}
