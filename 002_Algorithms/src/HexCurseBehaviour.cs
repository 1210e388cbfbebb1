using UnityEngine;

/// <summary>
/// TowerEffect handles the movement of the HexCurse super buff while it's 
/// in effect. On tower death, the super buff tries to progess to
/// the tower that creater tower that he killed.
/// </summary>
public class HexCurseBehaviour : TowerEffect
{
    private TowerNode_Building m_NextCurseTarget;
    private int m_NumberOfEnemiesInfected;

    public override void DoEffect(TowerNode_Building a_Target)
    {
        base.DoEffect(a_Target);
        // An immune target ends the curse instead of stunning it.
        if (a_Target.m_immuneToStun == false)
        {
            if(GameManager.Instance.m_PlayerList[m_OwnerID - 1].m_IsLocalPlayer &&
                a_Target.m_HitPoints.PlayerID != m_OwnerID)
            {
                m_NumberOfEnemiesInfected ++;
                if (m_NumberOfEnemiesInfected == 4)
                    GameAchievements.Chain4TowersWithSingleHexCurse();
            }

            // In turn-based rules the stun is counted in turns, otherwise in seconds.
            a_Target.AddStun(GameManager.Instance.m_GameRules.m_TurnBased ? m_EffectTurns : m_EffectTime);
            // The next tower to be cursed is the creator of the one just stunned.
            m_NextCurseTarget = a_Target.m_ThisTowerNode.m_Creator;
            this.transform.position = m_EffectedTower.transform.position;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    protected override void OnTowerDeath()
    {
        if (m_NextCurseTarget != null)
        {
            DoEffect(m_NextCurseTarget);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    //Extends this effect
    public override void RefreshEffect()
    {
        // Adds only the time still missing, so the stun is topped back up to m_EffectTime.
        m_EffectedTower.AddStun(m_EffectTime - m_EffectTimer);
        m_EffectTimer = m_EffectTime;
    }
}
