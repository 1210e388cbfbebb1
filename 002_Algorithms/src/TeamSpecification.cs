/*
 * Holds one team's scene setup: the commander model, entry and exit points, spawn points,
 * objectives and dialog events. Setup removes any existing commander model and stores the race.
 * ShowCommander and HideCommander start the walk animation and a coroutine that moves the model
 * from its start point toward m_InPlayPosition or m_ExitPosition. Both do nothing when there is no
 * model. Once the model arrives, GoBackToIdle switches to the first idle clip that the model has.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TeamSpecification : MonoBehaviour 
{
	public List<DialogEvent> m_DialogEvents;
	
	public Transform m_CommanderParent;
	
	private Race m_Race;
	public Animation m_CommanderModel;
	
	public Transform m_ExitPosition;
	public Transform m_InPlayPosition;
	
	public Waypoint[] m_Spawnpoints = new Waypoint[1];

	public List<GameObjective> m_Objectives = new List<GameObjective>();
	
	public void Setup(Race a_Race)
	{
		if (m_CommanderModel != null)
		{
			Destroy(m_CommanderModel.gameObject);
		}
		
		m_Race = a_Race;
	}
	
	public void ShowCommander()
	{
		if (m_CommanderModel != null)
		{
			m_CommanderModel.CrossFade("Walk");
			StartCoroutine(WalkToBoard());
		}
	}
	
	private IEnumerator WalkToBoard()
	{
		Transform _CommanderT = m_CommanderModel.transform;
		Vector3 _OriginalPos = _CommanderT.position;
		
		float _Progress = 0;
		
		// The threshold is a squared distance, so the walk stops within about 0.71 units. Progress
		// rises by 0.5 per second and Lerp stops at 1, so the walk lasts at most about 2 s.
		while ((m_InPlayPosition.position - _CommanderT.position).sqrMagnitude > 0.5f)
		{
			_CommanderT.position = Vector3.Lerp(_OriginalPos, m_InPlayPosition.position, _Progress);
			_Progress += Time.deltaTime * 0.5f;
			yield return null;
		}
		
		GoBackToIdle();
	}
	
	public void HideCommander()
	{
		if (m_CommanderModel != null)
		{
			m_CommanderModel.CrossFade("Walk");
			StartCoroutine(WalkAwayFromBoard());
		}
	}
	
	private IEnumerator WalkAwayFromBoard()
	{
		Transform _CommanderT = m_CommanderModel.transform;
		Vector3 _OriginalPos = _CommanderT.position;
		
		float _Progress = 0;
		
		while ((m_ExitPosition.position - _CommanderT.position).sqrMagnitude > 0.5f)
		{
			_CommanderT.position = Vector3.Lerp(_OriginalPos, m_ExitPosition.position, _Progress);
			_Progress += Time.deltaTime * 0.5f;
			yield return null;
		}
		
		GoBackToIdle();
	}
	
	private void GoBackToIdle()
	{
		// Prefer models that have a MenuIdle clip first
		if (m_CommanderModel != null)
		{
			if (m_CommanderModel.GetClip("MenuIdle") != null)
			{
				// Falls back from MenuIdle to Idle, and finally to CommanderMenuIdle without
				// checking that that clip exists.
				m_CommanderModel.CrossFade("MenuIdle", 0.3f);
			}
			else if (m_CommanderModel.GetClip("Idle") != null)
			{
				m_CommanderModel.CrossFade("Idle", 0.3f);
			}
			else
			{
				m_CommanderModel.CrossFade("CommanderMenuIdle", 0.3f);
			}
		}
	}
}
