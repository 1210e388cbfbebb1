/*
 * Keeps a single follow camera for projectiles. Static SetTargetIfPresent starts a follow on an
 * active target; LateUpdate then moves this rig onto the target each frame, shakes the child
 * camera and aims it. When the target disappears or has not moved for over 0.1 seconds, following
 * stops and DelayedDisable shakes the rig, waits until the target is gone, waits m_DisableDelay
 * and hides the camera.
 */
using UnityEngine;
using System.Collections;

public class ProjectileCamera : MonoBehaviour
{
	protected static ProjectileCamera instance;
	public GameObject m_CameraGO;

	public float m_DisableDelay = 2.0f;
	public float m_PitchAngle = 60.0f;
	public float m_FollowDistance = 1.25f;
	public float m_ImpactShakeAmount = 0.5f;
    public float m_AirShakeAmount = 0.1f;

	protected Transform m_Transform;

	protected Transform m_CurrentTargetT;
	protected GameObject m_CurrentTargetGO;

	protected Transform m_CameraT;

	protected bool m_isActive;

	protected Vector3 m_LastPosition;
	protected float m_NotMovingTimer;

    public bool m_useRandomDirection;
    public float m_RandomAdditionalPitchAngle;

	protected void Awake()
	{
		// The newest instance wins, and the previous one's object is destroyed.
		if ( instance != null )
		{
			Destroy( instance.gameObject );
		}
		instance = this;
		m_Transform = transform;
		m_CameraGO.SetActive( false );
		m_CameraT = m_CameraGO.transform;
	}

	public static void SetTargetIfPresent( Transform a_NewTarget )
	{
		// a_NewTarget must not be null here, since .gameObject is read before the overload's null
		// check.
		SetTargetIfPresent( a_NewTarget.gameObject );
	}

	public static void SetTargetIfPresent( GameObject a_NewTarget )
	{
        if ( instance != null && a_NewTarget != null && a_NewTarget.activeInHierarchy )
		{
			instance.StartFollow( a_NewTarget );
		}
	}

	protected void StartFollow( GameObject a_NewTarget)
	{
		// Stopping coroutines cancels a pending DelayedDisable from the last target, so it cannot
		// hide the camera during the new follow.
		StopAllCoroutines();
		m_CurrentTargetT = a_NewTarget.transform;
		m_CurrentTargetGO = a_NewTarget;
		m_isActive = true;
		m_CameraGO.SetActive( true );
		m_CameraT.localPosition = new Vector3( 0.0f, 0.0f, -m_FollowDistance );
		// An arbitrary start value, so the first comparison in LateUpdate sees movement rather
		// than counting toward the stop timer.
		m_LastPosition = Vector3.one * 0.123f;
		m_NotMovingTimer = 0.0f;

        if ( m_useRandomDirection )
        {
            // The pitch is drawn between m_PitchAngle and m_RandomAdditionalPitchAngle, which is
            // used as the upper bound and not added, and the yaw is drawn from the full circle.
            m_Transform.localRotation = Quaternion.Euler( new Vector3( Random.Range( m_PitchAngle, m_RandomAdditionalPitchAngle ), Random.Range( 0.0f, 360.0f ), 0.0f ) );
        }
        else
        {
            m_CameraT.LookAt( m_CurrentTargetT );
            m_Transform.rotation = m_CameraT.rotation;
        }
    }

	protected void LateUpdate()
	{
		if ( m_isActive )
		{
			// The target has been destroyed or deactivated, so following ends and the delayed hide
			// begins.
			if ( m_CurrentTargetT == null || !m_CurrentTargetGO.activeInHierarchy )
			{
				m_isActive = false;
				StartCoroutine( DelayedDisable() );
				return;
			}

			m_Transform.position = m_CurrentTargetT.position;
            if (m_AirShakeAmount > 0.0f)
            {
                // The shake lasts one frame and is reissued every frame, giving a steady jitter.
                iTween.ShakePosition(m_CameraGO, Vector3.one * m_AirShakeAmount, Time.deltaTime);
            }
            m_CameraT.LookAt( m_CurrentTargetT );

            // Unity's Vector3 equality is approximate. At 60 fps, seven still frames (about 0.117
            // s) pass the 0.1 s limit and end the follow.
            if ( m_LastPosition == m_Transform.position )
			{
				m_NotMovingTimer += Time.deltaTime;
				if ( m_NotMovingTimer > 0.1f )
				{
					m_isActive = false;
					StartCoroutine( DelayedDisable() );
					return;
				}
			}
			else
			{
				m_NotMovingTimer = 0.0f;
			}
			m_LastPosition = m_Transform.position;
		}
	}

	protected IEnumerator DelayedDisable()
	{
		if ( m_ImpactShakeAmount > 0.0f )
		{
			iTween.ShakePosition( gameObject, Vector3.one * m_ImpactShakeAmount, 0.5f );
		}
		// After a stop, the camera stays up until the target is destroyed or deactivated, and only
		// then does the delay start.
		while ( m_CurrentTargetT != null && m_CurrentTargetGO.activeInHierarchy )
		{
			yield return null;
		}
		yield return new WaitForSeconds( m_DisableDelay );
		m_CurrentTargetGO = null;
		m_CurrentTargetT = null;
		m_CameraGO.SetActive( false );
	}
}
