/*
 * A timed effect attached to one tower, counted in rounds or in seconds depending on the game
 * rules. DoEffect must run first: it binds the tower, listens for the tower's death and for round
 * ends, and starts the timer. NextTurn lowers the timer by one on each round end, and Update
 * drains it by frame time in real-time mode. At zero, OnEffectExpired detaches the effect and
 * destroys its object, and OnDestroy removes both subscriptions.
 */
using UnityEngine;
using System;

public class TowerEffect : MonoBehaviour 
{
	public float m_EffectTime;
	public float m_EffectTurns;
	public int m_OwnerID;
	public TowerEffects m_EffectType;
	public Transform m_ScaleGroup;
	
	protected bool m_Active = false;
	protected float m_EffectTimer;
	protected TowerNode_Building m_EffectedTower;
	
	public virtual void DoEffect (TowerNode_Building a_Target) 
	{
        // Subscribed in both modes, so in real-time play every round end also takes one from the
        // timer.
        GameManager.OnRoundEnded += NextTurn;
        m_EffectedTower = a_Target;
        m_EffectedTower.AddEffect(this);
        m_EffectedTower.m_HitPoints.OnDeathEvent += OnTowerDeath;
        // With m_EffectTurns = 3 in turn-based play, the effect expires on the third round end.
        m_EffectTimer = GameManager.GetInstance().m_GameRules.m_TurnBased ? m_EffectTurns : m_EffectTime;
        TweenScale.Begin(m_ScaleGroup.gameObject, 1.5f, Vector3.one);
        m_Active = true;
    }
    public virtual void RefreshEffect()
    {
    }
    protected virtual void OnTowerDeath()
    {
    }
    protected virtual void OnTurnEnded()
    {
    }
    protected virtual void OnEffectExpired()
    {
        m_EffectedTower.RemoveEffect(this);
        Destroy(gameObject);
    }
    private void OnDestroy()
    {
        GameManager.OnRoundEnded -= NextTurn;
        // The cast uses Unity's equality, so a destroyed tower compares as null and is skipped.
        if ((UnityEngine.Object)m_EffectedTower != (UnityEngine.Object)null)
        {
            m_EffectedTower.m_HitPoints.OnDeathEvent -= OnTowerDeath;
        }
    }
    public void NextTurn()
    {
        m_EffectTimer--;
        // Testing <= 0 lets fractional counts expire too: 2.5 goes 1.5, 0.5, -0.5 and expires on
        // the third call.
        if (m_EffectTimer <= 0.0)
        {
            OnEffectExpired();
        }
    }
    protected virtual void Update()
    {
        // m_Active stays false until DoEffect runs, so an unbound effect never counts down here.
        if (GameManager.GetInstance().m_GameRules.m_TurnBased || !m_Active)
        {
            return;
        }

        if (m_EffectTimer > 0f)
        {
            m_EffectTimer -= Time.deltaTime;
            return;
        }

        OnEffectExpired();
    }
}
