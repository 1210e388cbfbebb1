/*
 * Runs the turn and movement-phase flow for a hotseat or single-player game. Update watches the
 * flinger's ready flag. On each change to ready, it fires the unit-spawn delegate, starts the
 * turn-end camera pan when turns are used, and adds four seconds of unit movement time if any unit
 * nodes exist. While that timer runs, m_isUnitMovementTurn stays true and the movement label is
 * shown. When it runs out, camera tracking is released. The static camera-track request relies on
 * m_Instance, set in Awake, to run its coroutines. The mode buttons set m_usingTurns and destroy
 * the objects listed for that mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitMovementTurnDemo : MonoBehaviour 
{
	/// <summary>
	/// Invoked once each time the flinger becomes ready.
	/// </summary>
	public static UnitSpawnDelegate UnitSpawn;
	
	public static UnitMovementTurnDemo m_Instance;
	
	public GameObject m_MovementMessageLabelGameObject = null;

	protected const float	MOVE_TURN_DURATION_SECONDS = 4;
	
	public static bool m_isUnitMovementTurn = false;
	public GameObject[] m_DestroyFor2P;
	public GameObject[] m_DestroyFor1P;


    protected static Transform m_TowersParent;
    public static Transform m_UnitsParent;
	public GameObject  m_BlueFOWPlane; 
	public GameObject  m_RedFOWPlane;
	
	//
	// Private instance vars
	//
	protected float m_moveTurnTimer = 0;
    protected static bool m_isTracking = false;

	public GameObject m_BlueTurnLabel;
	public GameObject m_RedTurnLabel;

	public GameObject PlayersButton1;
	public GameObject PlayersButton2;
	public GameObject PlayersButton3;

	public static bool isUsingTurns
	{
		get { return m_usingTurns; }
	}
	
	public static bool isBlueTurn
	{
		get { return m_isBlueTurn; }
	}
	
	/// <summary>
	/// With turns off, every owner may act. Otherwise only the side whose turn it is may act; for
	/// example, "Player Red" during blue's turn gives false == true, which is false.
	/// </summary>
	public static bool isMyTurn(string a_OwnerTag)
	{
		if (!m_usingTurns)
		{
			return true;
		}
		
		return ((a_OwnerTag=="Player Blue") == m_isBlueTurn);
	}
	
	protected Transform  m_LastBlueTrackTarget;
	protected Transform  m_LastRedTrackTarget;
	protected bool		 m_lastFrameFlingReadyState = true;
	protected static bool m_usingTurns = true;
	
	protected static bool m_isBlueTurn = true;

	#region UNITY_CALLBACKS

	protected void Awake ()
	{
		m_MovementMessageLabelGameObject.SetActive(false);

		m_Instance = this;
		
		// Both objects must exist in the scene, or reading .transform on the null result of
		// GameObject.Find throws.
		m_TowersParent = GameObject.Find("TowersParent").transform;
		m_UnitsParent = GameObject.Find("UnitsParent").transform;
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	protected void Update () 
	{	
		// Comparing against last frame's state makes the block run only on the frame the flag
		// changes, and the inner check keeps only the change to ready.
		if (m_lastFrameFlingReadyState != TowerNode_Flinger.m_isFlingReady)
		{
			
			if (TowerNode_Flinger.m_isFlingReady)
			{
				if (UnitSpawn != null) 
				{
					UnitSpawn();
				}

				if (m_usingTurns)
				{
					StartCoroutine(TurnEndCameraPan()); // This is the TRUE TurnEnd() function, called via a script rather than via a button.
				}

				if(UnitsExistCheck() == true)
				{
					// The time is added rather than set, so a second trigger extends the phase.
					// For example, 1.5 s left plus 4 becomes 5.5 s.
					m_moveTurnTimer += MOVE_TURN_DURATION_SECONDS;
				}
			}
			
		}
		m_lastFrameFlingReadyState = TowerNode_Flinger.m_isFlingReady;
		
		if (m_moveTurnTimer > 0)
		{
			m_moveTurnTimer -= Time.deltaTime;
			m_isUnitMovementTurn = true;
		}
		else
		{
			m_isUnitMovementTurn = false;
            // Releasing tracking here lets the next movement phase accept a new non-override
            // camera request.
            m_isTracking = false;
        }

		m_MovementMessageLabelGameObject.SetActive(m_isUnitMovementTurn);
	}

    /// <summary>
    /// Only one track runs until the movement phase ends. An override bypasses this and passes 7 as
    /// the track speed instead of 2.
    /// </summary>
    public static void UnitCameraTrackRequest(int a_iPlayerID, Transform a_Target, bool a_Override = false)
    {
        if (!m_isTracking || a_Override)
        {
            ScreenManager.m_Instance.getCameraControl(a_iPlayerID).CancelTrackBack();
            m_isTracking = true;
			if(a_Override == true)
			{
				m_Instance.StartCoroutine(m_Instance.DelayedTrackRequest(a_iPlayerID, a_Target, 7f));
			}
			else
			{
				m_Instance.StartCoroutine(m_Instance.DelayedTrackRequest(a_iPlayerID, a_Target, 2f));
			}
        }
    }
    
    /// <summary>
    /// Cancels any track-back, waits one frame, then starts the new track.
    /// </summary>
    protected IEnumerator DelayedTrackRequest(int a_iPlayerID, Transform a_Target, float a_Trackspeed = 2.0f)
    {
            ScreenManager.m_Instance.getCameraControl(a_iPlayerID).CancelTrackBack();
            yield return null;
            ScreenManager.m_Instance.getCameraControl(a_iPlayerID).TrackBackToTower(a_Target, a_Trackspeed);
    }
	
	protected bool UnitsExistCheck()
	{
		if( (FindTransformByName("Node_U_", m_TowersParent) != null) || (FindTransformByName("Unit_", m_TowersParent) != null) )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Depth-first search that returns the first transform, the root included, whose name starts
	/// with the given prefix, or null if none does.
	/// </summary>
	public static Transform FindTransformByName(string a_Name, Transform a_T)
	{
	  // Is this the transform we are looking for?
		Transform temp = null;
		if(a_T.name.StartsWith(a_Name) == true)
		{
			temp = a_T;
		}
		else
		{
			foreach (Transform t in a_T)
			{
				temp = FindTransformByName(a_Name, t);
               
				if (temp != null)
				{
					break;
				}
				
			} // End foreach.
		}
		
		return temp;
	}//end FindTransformByName

	protected void DisplayTurnText()
	{
		if(m_usingTurns == true)
		{
			m_BlueTurnLabel.SetActive(m_isBlueTurn);
			m_RedTurnLabel.SetActive(!m_isBlueTurn);
			//Ensure Fog Of War are reading the turn state correctly.
			m_BlueFOWPlane.SetActive(m_isBlueTurn);
			m_RedFOWPlane.SetActive(!m_isBlueTurn);
		}
		else
		{
			m_BlueTurnLabel.SetActive(false);
			m_RedTurnLabel.SetActive(false);
		}
	}

	public void Button2PPressed()
	{
		m_usingTurns = true;
		PlayersButton1.SetActive(false);
		PlayersButton2.SetActive(false);
		PlayersButton3.SetActive(false);
		for( int i = 0; i < m_DestroyFor2P.Length; i++)
		{
			Destroy(m_DestroyFor2P[i]);
		}
		Debug.LogWarning("2 Player Hotseat Mode selected");
	}

	// 1 Player (No Lizard)
	public void Button1PNoLizardsPressed()
	{
		m_usingTurns = false;
		PlayersButton1.SetActive(false);
		PlayersButton2.SetActive(false);
		PlayersButton3.SetActive(false);
		m_BlueTurnLabel.SetActive(false);
		m_RedTurnLabel.SetActive(false);
		for( int i = 0; i < m_DestroyFor1P.Length; i++)
		{
			Destroy(m_DestroyFor1P[i]);
		}

		for( int i = 0; i < m_DestroyFor2P.Length; i++)
		{
			Destroy(m_DestroyFor2P[i]);
		}
		
		Debug.LogWarning("1 Player Donkaround Mode selected");
	}
	
	public void Button1PPressed()
	{
		m_usingTurns = false;
		PlayersButton1.SetActive(false);
		PlayersButton2.SetActive(false);
		PlayersButton3.SetActive(false);
		m_BlueTurnLabel.SetActive(false);
		m_RedTurnLabel.SetActive(false);
		for( int i = 0; i < m_DestroyFor1P.Length; i++)
		{
			Destroy(m_DestroyFor1P[i]);
		}
		Debug.LogWarning("1 Player Lizard defence Mode selected");
	}

	public void ButtonQuitPressed()
	{
		Application.Quit();
	}


	/// <summary>
	/// Waits 1.9 s in total, then restarts itself while the movement phase is still running. Once
	/// the phase has ended, it raises the fog-of-war change event.
	/// </summary>
	IEnumerator TurnEndCameraPan()
	{
		yield return new WaitForSeconds(0.4f);	
		
		yield return new WaitForSeconds(1.5f);

		if (m_isUnitMovementTurn)
		{
			StartCoroutine(TurnEndCameraPan());
		}
		else
		{
			FogOfWarManager.FogOfWarChangedEvent();
		}
	}
	
	public IEnumerator DelayDamage(float a_Delay, float a_Damage, Hitpoints a_Target, GameObject a_ExplodePrefab)
	{
		yield return new WaitForSeconds(a_Delay);
		
		if(a_ExplodePrefab != null)
		{
			Instantiate(a_ExplodePrefab, a_Target.transform.position, Quaternion.identity);			
		}
	}
	
	public IEnumerator DelayCommandoEffect(float a_Delay, float a_Damage, Hitpoints a_Target, GameObject a_ExplodePrefab)
	{
		yield return new WaitForSeconds(a_Delay);
		
		
		// The explode prefab is used without a null check here, unlike in DelayDamage.
		Instantiate(a_ExplodePrefab, a_Target.transform.position, Quaternion.identity);
		
		// The target must carry a TowerNode_Building component, which receives a 1-second stun.
		a_Target.GetComponent<TowerNode_Building>().AddStun(1.0f);
	}

	#endregion


}//end of class.
