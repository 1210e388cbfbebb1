/*
 * Keeps a UI plate over a world target by projecting the target through the player's world camera
 * and back out through that player's GUI camera each LateUpdate. PlateInitialize must run first:
 * it fetches both cameras, the UIWidget and the parent holder, and registers TowerInfoPlate2D
 * instances with the GUI manager, which OnDestroy undoes. A plate whose target disappears removes
 * itself from ScreenManager and destroys its GameObject. Plates created with no tracking are
 * parked in the help bar holder and fade in instead.
 */
using UnityEngine;

public class Base2DPlate : MonoBehaviour {

	#region Public Member Variables

	[SerializeField] public TweenAlpha m_TweenAlpha;
	/// <summary>
	/// Added to the target position before projection, so subclasses can lift the plate above the
	/// target.
	/// </summary>
	protected Vector3 m_OffsetOverride;

	#endregion

	#region Protected Member Variables
	protected Transform m_TargetTransform;
	bool m_UpdateScale = false;
	#endregion

	#region Private Member Variables
	private const float m_MinScale = 0f;
	private const float m_MaxScale = 3.0f;
	private const float m_ScaleMultiplier = 1f;
	private Camera m_WorldCamera;
	private Camera m_2DCamera;
	private UIWidget m_Widget;
	private Rect m_ViewRectModifier = new Rect( 0, 0, 1, 1 );
	#endregion

	protected int m_Player;
	private bool m_NoTracking;

	protected bool m_IsVisible = false;


	#region Accessor / Property

	public Camera WorldCamera {
		set { m_WorldCamera = value; }
	}

	public Camera UICamera {
		set { m_2DCamera = value; }
	}

	public Transform PlateTarget {
		get { return m_TargetTransform; }
		set { m_TargetTransform = value; }
	}
	#endregion

	public void PlateInitialize( int a_Player, Transform a_Target, bool a_NoTracking = false ) {

		m_Player = a_Player;
		// Both cameras come from the per-player screen objects, so each plate follows its own
		// player's view.
		m_WorldCamera = ScreenManager.m_Instance.getCameraControl( a_Player ).ScreenCamera;
		m_2DCamera = ScreenManager.m_Instance.getGUIManager( a_Player ).m_GUICamera;
		
		m_TargetTransform = a_Target;

		transform.parent = ScreenManager.m_Instance.getGUIManager( a_Player ).m_HealthBarHolder;
		if ( this is TowerInfoPlate2D ) {
			ScreenManager.m_Instance.getGUIManager( a_Player ).AddTowerPlate( this as TowerInfoPlate2D );
		}
		transform.localScale = Vector3.one;
		m_Widget = GetComponent<UIWidget>();

		// No-tracking plates are placed at the local origin and skipped by LateUpdate, so they
		// never move after this.
		if ( a_NoTracking ) {
			m_NoTracking = true;
			transform.parent = ScreenManager.m_Instance.getGUIManager( a_Player ).m_HelpBarHolder;
			transform.localPosition = Vector3.zero;
			if ( m_TweenAlpha != null ) {
				m_TweenAlpha.PlayForward();
			}
		}
	}

	void RepositionObject() {
		if ( m_TargetTransform != null ) {
		}
		else {
			ScreenManager.m_Instance.RemovePlate( this );
			Destroy( this.gameObject );
		}

		// transform target to screen position
		if ( m_TargetTransform != null ) {
			Vector3 screenPoint = m_WorldCamera.WorldToViewportPoint( m_TargetTransform.position + m_OffsetOverride );
			if ( screenPoint.z < 0.0f ) {
				this.transform.position = new Vector3( 1000.0f, 1000.0f, 1000.0f );
			}
			else {
				Vector3 onScreenPos = m_2DCamera.ViewportToWorldPoint( screenPoint );
				onScreenPos.x *= m_ViewRectModifier.width;
				onScreenPos.x += m_ViewRectModifier.x;
				onScreenPos.y *= m_ViewRectModifier.height;
				onScreenPos.y += m_ViewRectModifier.y;
				this.transform.position = onScreenPos;

				// Scale is the viewport-height gap between the target and a point one unit above
				// it, clamped to 0..3 and eased toward at 25 × deltaTime per frame.
				if ( m_UpdateScale ) {
					Vector3 screenPointHead = m_WorldCamera.WorldToViewportPoint( m_TargetTransform.position + m_OffsetOverride + new Vector3( 0.0f, 1.0f, 0.0f ) );
					float distance = ( screenPointHead.y - screenPoint.y ) * m_ScaleMultiplier;
					distance = Mathf.Clamp( distance, m_MinScale, m_MaxScale );
					Vector3 targetScale = new Vector3( distance, distance, distance );
					transform.localScale = Vector3.Lerp( transform.localScale, targetScale, Time.deltaTime * 25.0f );
				}
			}
		}

		//force z to 0
		Vector3 temp = transform.localPosition;
		temp.z = 0.0f;
		transform.localPosition = temp;
	}

	/// <summary>
	/// Forces the plate into the reverse direction.
	/// </summary>
	protected void ReverseMove() {
		// StopAllCoroutines halts every coroutine on this component before the alpha tween is
		// reversed.
		StopAllCoroutines();
		if ( m_TweenAlpha != null ) {
			m_TweenAlpha.PlayReverse();
		}
	}

	void LateUpdate() {

		// Under PSVR the plate is neither moved nor faded here.
		if ( !HelperFunctions.IsRunningPSVR ) {
			if ( m_NoTracking ) {
				return;
			}

			RepositionObject();
			// Only plates marked visible by ShowPlate get their alpha driven by whether the GUI
			// camera can see the new position; hidden plates keep the alpha ShowPlate set.
			if ( m_IsVisible ) {
				if ( m_2DCamera.CanSeePoint( transform.position ) ) {
					m_Widget.alpha = 1.0f;
				}
				else {
					m_Widget.alpha = 0.0f;
				}
			}
		}
	}

	public void ShowPlate( bool a_Show ) {
		// Unity's overloaded equality makes a destroyed plate compare equal to null, so calls
		// after destruction do nothing.
		if ( this != null ) {
			m_IsVisible = a_Show;
			if ( m_Widget != null ) {
				m_Widget.alpha = a_Show ? 1 : 0;
			}
		}
	}

	protected virtual void OnDestroy() {
		if ( this is TowerInfoPlate2D ) {
			ScreenManager.m_Instance.getGUIManager( m_Player ).RemoveTowerPlate( this as TowerInfoPlate2D );
		}
	}
}
