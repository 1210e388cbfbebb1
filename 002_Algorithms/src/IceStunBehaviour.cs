using UnityEngine;

/// <summary>
/// Handles tower effect logic for the ice tower. If hit, it calls this class.
/// </summary>
public class IceStunBehaviour : TowerEffect
{
    public override void DoEffect(TowerNode_Building a_Target)
    {
        base.DoEffect(a_Target);
        //This check is here because there's no point in using all the 
        //resources for everything that happens after if the target can't actually be stunned
        if (a_Target.m_immuneToStun == false)
        {
            if (GameManager.Instance.m_GameRules.m_TurnBased == true)
            {
                a_Target.AddStun(m_EffectTurns);
            }
            else
            {
                // In real-time rules ground units receive no stun.
                if (a_Target.m_HitPoints.m_isGroundUnit == true)
                {
                    Debug.LogError("Freeze Unit");
                }
                else
                {
                    a_Target.AddStun(m_EffectTime);
                }
            }
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// The ice effect never carries over to another tower.
    /// </summary>
    protected override void OnTowerDeath()
    {
        Destroy(this.gameObject);
    }

    //Extends this effect
    public override void RefreshEffect()
    {
        m_EffectedTower.AddStun(m_EffectTime - m_EffectTimer);
        m_EffectTimer = m_EffectTime;
    }
}
