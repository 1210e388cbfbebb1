using UnityEngine;

/// <summary>
/// This component is used for the Hex Curse super buff.
/// It tracks all tower nodes that are spawned within its radius.
/// The hex effect can then be spread to the node's building when it 
/// goes into effect.
/// </summary>
public class HexBuffNode : BaseBuffNode
{
    /// <summary>
    /// Counts only enemy towers infected while the owner is the local player; the achievement fires
    /// once, exactly at four.
    /// </summary>
    private int m_NumberOfEnemiesInfected = 0;
    
    [SerializeField]
    private float m_ImpactRadius = 0;
    
    private TowerNode_Building m_CurrentTarget;
    private TowerNode_Building m_NextCurseTarget;

    public override void Init(int a_PlayerID, TowerNode_Building a_Creator, int a_RandSeed = 0)
    {
        base.Init(a_PlayerID, a_Creator, a_RandSeed);
        InitialTowerCheck();
    }

    //Make sure we didn't spawn on top of another tower.
    private void InitialTowerCheck()
    {
        for (int i = 0; i < GameManager.Instance.m_PlayerList.Count; i++)
        {
            var towers = GameManager.Instance.m_PlayerList[i].m_Towers;
            for (int j = 0; j < towers.Count; j++)
            {

                if (towers[j] == null || towers[j].m_TowerGrowing == true)
                {
                    continue;
                }
                // The first finished tower within the radius becomes the target and the node moves
                // onto it; with no match the node destroys itself.
                if (Vector3.Distance(towers[j].transform.position, transform.position) <= m_ImpactRadius)
                {
                    m_CurrentTarget = towers[j];
                    transform.position = m_CurrentTarget.transform.position;
                    m_CurrentTarget.m_HitPoints.OnDeathEvent += OnTowerDeath;
                    // The curse spreads next to the tower that created the current target.
                    m_NextCurseTarget = m_CurrentTarget.m_ThisTowerNode.m_Creator;
                    TowerEffected(m_CurrentTarget);
                    return;
                }
            }
        }

        Destroy(gameObject);
    }

    //We need to ensure we unregister.
    public override void DestroyBuffNode()
    {
        // Unsubscribes from the death event so a destroyed node is never invoked.
        base.DestroyBuffNode();
        if (m_CurrentTarget != null)
        {
            m_CurrentTarget.m_HitPoints.OnDeathEvent -= OnTowerDeath;
        }
    }

    //Infect the next tower for as long as they are immune.
    //When we do hit a new target, start tracking their death.
    private void DoEffect(TowerNode_Building a_Target)
    {
        //Super buff crash fix. / we cant allow it to spread to the other people though..
        if (GameManager.Instance.m_PlayerList.Count == 0)
        {
            return;
        }
        // Stun-immune targets, or a missing next target, end the curse.
        if (a_Target.m_immuneToStun == false && m_NextCurseTarget != null)
        {
            if (GameManager.Instance.m_PlayerList[m_PlayerID - 1].m_IsLocalPlayer &&
               a_Target.m_HitPoints.PlayerID != m_PlayerID)
            {
                m_NumberOfEnemiesInfected++;
                if (m_NumberOfEnemiesInfected == 4)
                    GameAchievements.Chain4TowersWithSingleHexCurse();
            }

            // Each new host restarts the duration timer.
            m_DurationTimer = 0.00f;

            m_CurrentTarget = a_Target;
            m_NextCurseTarget = a_Target.m_ThisTowerNode.m_Creator;
            m_CurrentTarget.m_HitPoints.OnDeathEvent += OnTowerDeath;
            transform.position = m_CurrentTarget.transform.position;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnTowerDeath()
    {
        if (m_NextCurseTarget != null)
        {
            DoEffect(m_NextCurseTarget);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
