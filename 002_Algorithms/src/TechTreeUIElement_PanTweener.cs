/*
 * Pans a tree node so that a chosen target is brought toward the node's starting position. The
 * offset is scaled by the settings pan factor, either jumping there at once or easing there with a
 * smoothstep coroutine. Start must record the default position before any pan runs.
 */
using UnityEngine;
using System.Collections;

public class TechTreeUIElement_PanTweener : TechTreeUIElement {
	public Transform					m_tPanNode;
	
	private Vector3						m_vDefaultPosition = Vector3.zero;
	private Coroutine					m_TweenCoroutine;
	
	//---------------------------------------

	void Start()
	{
		// Every later target position is measured from this position, so it is captured once at
		// start.
		m_vDefaultPosition = m_tPanNode.localPosition;
	}
	//---------------------------------------
	public void SnapToTarget( Transform a_tTarget )
	{
		if( m_TweenCoroutine != null )
		{ StopCoroutine( m_TweenCoroutine ); }
		
		// Stops any running pan first, so an easing coroutine does not overwrite the snap on the
		// next frame.
		SetPosition( CalculateTargetPosition(a_tTarget) );
	}
	//---------------------------------------
	
	public void PanToTarget( Transform a_tTarget )
	{
		if( m_TweenCoroutine != null )
		{ StopCoroutine( m_TweenCoroutine ); }
		
		m_TweenCoroutine = StartCoroutine( Coroutine_PanToTarget(a_tTarget) );
		
	}
	//---------------------------------------
	
	
	private void SetPosition( Vector3 a_vPosition  )
	{
		m_tPanNode.localPosition = a_vPosition;
	}
	//---------------------------------------
	
	
	private Vector3	CalculateTargetPosition( Transform a_tTarget )
	{
		// The offset is default position minus target position, scaled per axis. In local
		// splitscreen, x uses the factor times 1.65, capped at 1: a factor of 0.5 gives 0.825 on x
		// in splitscreen but 0.5 otherwise. The y axis is capped at 1 in every mode.
		Vector3 vTargetPosition = m_vDefaultPosition - a_tTarget.localPosition;
		if( GameManager.GetInstance() != null && (GameManager.GetInstance()).m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Splitscreen  )
		{ vTargetPosition.x *= Mathf.Clamp01( m_refSettingsComponent.m_fNodeSelectedPanFactor * 1.65f );}
		else
		{ vTargetPosition.x *= m_refSettingsComponent.m_fNodeSelectedPanFactor;}
		
		vTargetPosition.y *= Mathf.Clamp01(m_refSettingsComponent.m_fNodeSelectedPanFactor);
		
		return vTargetPosition;
	}
	//---------------------------------------
	
	private IEnumerator Coroutine_PanToTarget( Transform a_tTarget )
	{
		Vector3 vStartPosition = m_tPanNode.localPosition;
		Vector3 vEndPosition = CalculateTargetPosition(a_tTarget);
		
		// Speed is the inverse of the pan duration; a duration of 1 s reaches the end after about
		// one second of frames.
		float fTweenSpeed = 1f / m_refSettingsComponent.m_fTreePanDuration;
		float fLerpPoint = 0f;
		
		do{
			fLerpPoint += Time.deltaTime * fTweenSpeed;
			// Smoothstep, e.g. t 0.5 gives 0.5 and t 0.25 gives about 0.156.
			float fVal = fLerpPoint * fLerpPoint * (3f - 2f * fLerpPoint); //easeInOutSmooth (cubic)
			fVal = Mathf.Clamp01(fVal);
			
			Vector3 fCurrentPosition = Vector3.Lerp( vStartPosition, vEndPosition, fVal );
			SetPosition( fCurrentPosition );
			yield return null;
			
		}while( fLerpPoint <= 1f );
		
		// Sets the exact end position and clears the handle, so a later pan does not stop a
		// finished coroutine.
		SetPosition( vEndPosition );
		m_TweenCoroutine = null;
	}
}
