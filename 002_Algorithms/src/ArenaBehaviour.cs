/*
 * Samples the arena floor on a grid by raycasting down onto four ring colliders. It records which
 * map cells each ring covers and paints those cells into the EnvironmentManager height and
 * tower-collision data once that manager is initialised. After sampling, the ring colliders and
 * the negative-space colliders are switched off. The recorded point lists are kept: Raise, Lower
 * and LowerAll repaint one or more lists with the paint flag false and start RaiseSlowly, which
 * slides the matching ring transform down over ten seconds with a small side-to-side shake. Gizmos
 * draw the two configured radii in the editor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArenaBehaviour : MonoBehaviour {

	#region Inspector Variables

	public Transform m_InnerRingTransform;
	public Transform m_OuterRingTransform;
	public Transform m_GoldRingTransform;
	public Transform m_CrystalRingTransform;

	//used for generation
	public Collider m_CrystalRing;
	public Collider m_GoldRing;
	public Collider m_InnerRing;
	public Collider m_OuterRing;
	/// <summary>
	/// Disabled together with the ring colliders when generation ends; nothing else in this class
	/// reads them.
	/// </summary>
	public Collider[] m_NegativeSpace;

	public float m_InnerRingRadius;
	public float m_OuterRingRadius;

	#endregion

	#region Local Variables

	/// <summary>
	/// Map-cell coordinates filled once by GetArenaPoints and reused by every later call, so Raise
	/// or Lower called before generation has run passes empty lists.
	/// </summary>
	private List<Point> m_OuterRingPoints = new List<Point>();
	private List<Point> m_InnerRingPoints = new List<Point>();

	private List<Point> m_CrystalRingPoints = new List<Point>();
	private List<Point> m_GoldRingPoints = new List<Point>();

	/// <summary>
	/// World-space distances. The paint calls pass them divided by 35, e.g. 8 / 35 ≈ 0.229 for the
	/// blockers and 2 / 35 ≈ 0.057 for the resources, while RaiseSlowly moves the transform by the
	/// undivided value.
	/// </summary>
	private float m_RaiseDistanceBlockers = 8.0f;
	private float m_RaiseDistanceResources = 2.0f;

	#endregion

	#region Arena Generation

	private void Start() {
		// Sampling must wait for the EnvironmentManager, because the loop reads its inversion
		// flags and the paint calls write into its maps.
		MonoBehaviourSingleton<EnvironmentManager>.Instance.FireOnInitialisedOrNow(() => {
			GetArenaPoints();
		});
	}

	private void GetArenaPoints() {
		RaycastHit _Hit = new RaycastHit();

		for ( int x = 0; x < EnvironmentHelper.m_MapWidth; x++ ) {
			// Map coordinates are mirrored as 1023 - x when the manager's X inversion is -1; the
			// world position below always uses the unmirrored x.
			int _PointX = MonoBehaviourSingleton<EnvironmentManager>.Instance.m_XInversion == -1 ? 1023 - x : x;
			for ( int y = 0; y < EnvironmentHelper.m_MapHeight; y++ ) {
				int _PointY = MonoBehaviourSingleton<EnvironmentManager>.Instance.m_YInversion == -1 ? 1023 - y : y;
				// Converts the cell to a world point inside EnvironmentHelper.m_WorldBounds. The
				// ray starts at height 20 and is 20 long, so only colliders between y = 0 and y =
				// 20 are found, and only the closest hit counts for each cell.
				float _WorldHeightX = ( (float)x / (float)EnvironmentHelper.m_MapHeight ) * EnvironmentHelper.m_WorldBounds.width + EnvironmentHelper.m_WorldBounds.x;
				float _WorldHeightZ = ( (float)y / (float)EnvironmentHelper.m_MapWidth ) * EnvironmentHelper.m_WorldBounds.height - EnvironmentHelper.m_WorldBounds.y; 
				if ( Physics.Raycast( new Vector3( _WorldHeightX, 20.0f, _WorldHeightZ ), Vector3.down, out _Hit, 20.0f ) ) {
					if ( _Hit.collider == m_InnerRing ) {
						m_InnerRingPoints.Add( new Point( _PointX, _PointY ) );
					}
					else if ( _Hit.collider == m_OuterRing ) {
						m_OuterRingPoints.Add( new Point( _PointX, _PointY ) );
					}
					else if ( _Hit.collider == m_GoldRing ) {
						m_GoldRingPoints.Add( new Point( _PointX, _PointY ) );
					}
					else if ( _Hit.collider == m_CrystalRing ) {
						m_CrystalRingPoints.Add( new Point( _PointX, _PointY ) );
					}
				}
			}
		}

		// Every list is painted with the flag true: the resource rings get height 2/35 and the
		// blocker rings m_RaiseDistanceBlockers / 35.
		MonoBehaviourSingleton<EnvironmentManager>.Instance.PaintHeight( m_CrystalRingPoints, 2.0f / 35.0f, true );
		MonoBehaviourSingleton<EnvironmentManager>.Instance.PaintTowerCollision( m_CrystalRingPoints, true );
		
		MonoBehaviourSingleton<EnvironmentManager>.Instance.PaintHeight( m_GoldRingPoints, 2.0f / 35.0f, true );
		MonoBehaviourSingleton<EnvironmentManager>.Instance.PaintTowerCollision( m_GoldRingPoints, true );

		MonoBehaviourSingleton<EnvironmentManager>.Instance.PaintHeight( m_InnerRingPoints, m_RaiseDistanceBlockers / 35.0f, true );
		MonoBehaviourSingleton<EnvironmentManager>.Instance.PaintHeight( m_OuterRingPoints, m_RaiseDistanceBlockers / 35.0f, true );

		MonoBehaviourSingleton<EnvironmentManager>.Instance.PaintTowerCollision( m_InnerRingPoints, true );
		MonoBehaviourSingleton<EnvironmentManager>.Instance.PaintTowerCollision( m_OuterRingPoints, true );

		// The colliders were only needed for the raycasts above; switching them off keeps them out
		// of later physics queries.
		m_CrystalRing.enabled = false;
		m_GoldRing.enabled = false;

		m_InnerRing.enabled = false;
		m_OuterRing.enabled = false;
		for ( int i = 0; i < m_NegativeSpace.Length; i++ ) {
			m_NegativeSpace[i].enabled = false;
		}
	}

	#endregion

	#region Map Manipulation

	/// <summary>
	/// Editor context-menu entries that call Raise and Lower directly.
	/// </summary>
	[ContextMenu("RaiseInner")]
	public void RaiseInnerTest() {
		Raise( true );
	}
	[ContextMenu( "RaiseOuter" )]
	public void RaiseOuterTest() {
		Raise( false );
	}
	[ContextMenu("LowerGold")]
	public void LowerGold() {
		Lower( true );
	}
	[ContextMenu( "LowerCrystal" )]
	public void LowerCrystal() {
		Lower( false );
	}

	/// <summary>
	/// a_InnerGate picks the inner ring's points and transform, otherwise the outer ring's. It
	/// repaints with the flag false and moves the transform down by m_RaiseDistanceBlockers, since
	/// RaiseSlowly is started with a_Raise false.
	/// </summary>
	public void Raise( bool a_InnerGate ) {
		MonoBehaviourSingleton<EnvironmentManager>.Instance.PaintHeight( a_InnerGate ? m_InnerRingPoints : m_OuterRingPoints, m_RaiseDistanceBlockers / 35.0f, false );
		MonoBehaviourSingleton<EnvironmentManager>.Instance.PaintTowerCollision( a_InnerGate ? m_InnerRingPoints : m_OuterRingPoints, false );
		StartCoroutine( RaiseSlowly( a_InnerGate ? m_InnerRingTransform : m_OuterRingTransform, false, m_RaiseDistanceBlockers ) );
	}

	/// <summary>
	/// a_Gold picks the gold ring, otherwise the crystal ring, and uses the smaller
	/// m_RaiseDistanceResources.
	/// </summary>
	public void Lower( bool a_Gold ) {
		MonoBehaviourSingleton<EnvironmentManager>.Instance.PaintHeight( a_Gold ? m_GoldRingPoints : m_CrystalRingPoints, m_RaiseDistanceResources / 35.0f, false );
		MonoBehaviourSingleton<EnvironmentManager>.Instance.PaintTowerCollision( a_Gold ? m_GoldRingPoints : m_CrystalRingPoints, false );
		StartCoroutine( RaiseSlowly( a_Gold ? m_GoldRingTransform : m_CrystalRingTransform, false, m_RaiseDistanceResources ) );
	}

	/// <summary>
	/// Does for both blocker rings at once what Raise does for one; the two coroutines run side by
	/// side.
	/// </summary>
	public void LowerAll() {
		MonoBehaviourSingleton<EnvironmentManager>.Instance.PaintHeight( m_InnerRingPoints, m_RaiseDistanceBlockers / 35.0f, false );
		MonoBehaviourSingleton<EnvironmentManager>.Instance.PaintHeight( m_OuterRingPoints, m_RaiseDistanceBlockers / 35.0f, false );

		MonoBehaviourSingleton<EnvironmentManager>.Instance.PaintTowerCollision( m_InnerRingPoints, false );
		MonoBehaviourSingleton<EnvironmentManager>.Instance.PaintTowerCollision( m_OuterRingPoints, false );
		StartCoroutine( RaiseSlowly( m_OuterRingTransform, false, m_RaiseDistanceBlockers ) );
		StartCoroutine( RaiseSlowly( m_InnerRingTransform, false, m_RaiseDistanceBlockers ) );
	}

	/// <summary>
	/// Moves a_Target vertically by a_Distance over a fixed ten seconds. With a_Raise false,
	/// _BasePosition is the start minus a_Distance and _AmountToRise becomes negative. With
	/// distance 8, the offset above the base is 8 at t = 0, 4 at t = 5 and 0 at t = 10. The final
	/// assignment snaps exactly to the base, dropping any leftover shake.
	/// </summary>
	IEnumerator RaiseSlowly( Transform a_Target, bool a_Raise, float a_Distance ) {

		float _AmountToRise = a_Distance;
		float a_Duration = 10.0f;
		float timeElapsed = 0.0f;
		Vector3 _BasePosition = a_Target.position - new Vector3( 0.0f, a_Raise ? -_AmountToRise : _AmountToRise, 0.0f );
		_AmountToRise = a_Raise ? _AmountToRise : -_AmountToRise;

		float _ShakeTimer = 0f;

		Vector3 _ShakeDirection = new Vector3( 0.025f, 0.0f, -0.025f );

		while ( timeElapsed < a_Duration ) {
			timeElapsed += Time.deltaTime;
			_ShakeTimer += Time.deltaTime;
			if ( timeElapsed < 10.0f && timeElapsed > 0.0f ) {
				float _yLevel = ( timeElapsed / a_Duration ) * _AmountToRise;
				// oscilatting motion
				if ( _ShakeTimer > 0.07f ) {
					_ShakeTimer = 0;
					_ShakeDirection *= -1;
				}

				float xMod = _ShakeDirection.x * ( _ShakeTimer / 0.05f );
				float zMod = _ShakeDirection.z * ( _ShakeTimer / 0.05f );
				a_Target.position = _BasePosition - new Vector3( xMod, _AmountToRise - _yLevel, zMod );
			}
			yield return null;
		}
		a_Target.position = _BasePosition;
	}

	#endregion




	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere( this.transform.position, m_InnerRingRadius );
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere( this.transform.position, m_OuterRingRadius );
	}
}
