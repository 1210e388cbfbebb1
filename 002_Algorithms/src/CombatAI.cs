/*
 * Drives a combat unit that picks the nearest hostile target, moves to a free slot beside it and
 * deals damage on each action. FindTarget works only when m_Recalculate is set and calculations
 * are not halted. It scans towers and then other players' units by straight-line distance, scares
 * nearby workers, checks the end of the current path for closed cells, and passes the chosen slot
 * to SetTarget. AddToWariorCount and OnDestroy keep the owning player's warrior list in step,
 * indexing the player list by m_PlayerID - 1.
 */
using UnityEngine;


public class CombatAI : UnitAI
{
    /// <summary>
    /// Base damage per action. CheckMadnessTrait raises it to 0.2, and DoAction cuts it further
    /// against units.
    /// </summary>
    public float m_Damage = 0.1f;

	/// <summary>
	/// Player IDs are 1-based here, so an ID of 0 or above the list count registers nothing. For
	/// human players one unit leaves the spawn queue, clamped at zero, so a queue of 0 stays 0.
	/// </summary>
	public void AddToWariorCount()
	{
         if (m_PlayerID > 0 && m_PlayerID <= GameManager.GetInstance().m_PlayerList.Count)
        {
            Player player = GameManager.GetInstance().m_PlayerList[m_PlayerID - 1];
            player.AddWarrior(this);
            if (!player.m_isAIController)
                player.m_NumInSpawnQueue = Mathf.Max(player.m_NumInSpawnQueue - 1, 0);
        }
            

        
	}

    /// <summary>
    /// In a campaign the base madness effect is skipped entirely. Outside one it applies only when
    /// the commander lacks the madness trait. The log line runs in every case.
    /// </summary>
    protected override void GoMad(bool a_Apply)
    {
        if (!CampaignQuest.CampaignActive)
            if (!CheckMadnessTrait())
                base.GoMad(a_Apply);

        Debug.LogError("Madness Effect");
    }

    /// <summary>
    /// Returns true and sets damage to 0.2 only when the owner's commander has the trait above
    /// level 0. It needs m_PlayerID to be a valid 1-based index.
    /// </summary>
    bool CheckMadnessTrait()
    {
        if (GameManager.Instance.m_PlayerList[m_PlayerID - 1].m_Commander != null)
        {
            TraitData aTrait;
            aTrait = GameManager.Instance.m_PlayerList[m_PlayerID - 1].m_Commander.TraitList.GetTrait(TraitID.Empowering_Madness);
            if (aTrait != null)
                if (aTrait.Level > 0)
                {
                    m_Damage = 0.2f;
                    
                    return true;
                }
        }
        return false;
    }

    protected override void MovementEffect()
    {
        if (!m_Charging)
        {
            m_Animator.BeginWalk();
            
            m_MovementSpeed = m_WalkSpeed;
        }
        else
        {
            m_Animator.BeginRun();
            m_MovementSpeed = m_RunSpeed;
        }

        
    }

    /// <summary>
    /// m_TargetPoint is assigned before the m_Repathing flag is checked, so it updates even when no
    /// new local repath starts.
    /// </summary>
    protected override void Repath()
    {
        if (m_CurrentTarget != null)
            if ((m_TargetPoint = m_CurrentTarget.getClosestVacantPositionFromPoint(m_CurrentPoint)) != null && m_Repathing == false)
            {
                m_TargetReached = false;
                m_Repathing = true;
                RepathLocal();
            }
    }

    /// <summary>
    /// The checks keep the index m_PlayerID - 1 inside the list: the ID must be positive and no
    /// greater than the count.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (GameManager.GetInstance() != null)
        {
            if (m_PlayerID > 0)
                if (GameManager.GetInstance().m_PlayerList.Count > m_PlayerID - 1)
                {
                    if (GameManager.GetInstance().m_PlayerList[m_PlayerID - 1] != null)
                    {
                        GameManager.GetInstance().m_PlayerList[m_PlayerID - 1].RemoveWarrior(this);
                    }
                }
        }
    }

    /// <summary>
    /// Acts only when the building differs from the previous target. If the nearest open slot is
    /// within one cell on both axes, for example (5,5) against (6,4), the target counts as reached.
    /// Otherwise the unit paths to the nearest vacant slot unless a repath is running.
    /// </summary>
    private void OnTargetRecieved(TowerNode_Building a_Target)
    {
        if (a_Target != null)
        {
            m_CurrentTarget = a_Target;
            Point newTarget = m_CurrentTarget.getClosestOpenPositionFromPoint(m_CurrentPoint);

            if (m_OldTarget != m_CurrentTarget)
            {
                m_OldTarget = m_CurrentTarget;
                if (Mathf.Abs(m_CurrentPoint.X - newTarget.X) <= 1 && Mathf.Abs(m_CurrentPoint.Y - newTarget.Y) <= 1)
                {
                    m_TargetReached = true;
                    Debug.LogError("Target Reached");
                }
                else if ((m_TargetPoint = m_CurrentTarget.getClosestVacantPositionFromPoint(m_CurrentPoint)) != null && m_Repathing == false)
                {
                    m_Repathing = true;
                    SetTarget(m_TargetPoint);
                }
            }
        }


    }

    protected override void FindTarget()
    {
        
        if (m_Recalculate && m_TempHaltCalculations == false)
        {

            if (m_UsePathing)
            {
                m_TargetReached = false;




                // future holds the shortest distance so far. A target kept from earlier survives
                // only until some candidate nearer than 900 turns up.
                float future = 900;
                if (m_CurrentTarget != null && m_TargetPoint == null)
                {
                    m_CurrentTarget = null;
                }





                foreach (TowerNode_Building tower in GameManager.Instance.m_TowerList)
                {
                    if (tower != null)
                    {
                        // Skips the ignored target, neutral towers, towers with no surrounding
                        // slots and towers in another region.
                        if (tower == m_IgnoreTarget || tower.m_IsNeutral)
                            continue;

                        if (tower.m_SurroundingPathSlots.Count > 0)
                            if (tower.IsSameRegionAsPoint(m_CurrentPoint) == true)
                            {
                                // Measured to the tower's first surrounding slot, so (0,0) to slot
                                // (3,4) gives 5. Own towers qualify only while mad.
                                float dist = Mathf.Sqrt(Mathf.Pow(m_CurrentPoint.X - tower.m_SurroundingPathSlots[0].X, 2) +
                                    Mathf.Pow(m_CurrentPoint.Y - tower.m_SurroundingPathSlots[0].Y, 2));
                                if (m_CurrentTarget == null)
                                {
                                    if (tower.m_HitPoints.PlayerID != m_PlayerID || m_IsMad)
                                    {
                                        m_CurrentTarget = tower;
                                        future = dist;
                                    }
                                    continue;
                                }

                                if (tower.m_HitPoints.PlayerID != m_PlayerID || m_IsMad)
                                    if (future > dist)
                                    {
                                        m_CurrentTarget = tower;
                                        future = dist;
                                    }
                            }
                    }
                }


                // A player's m_PlayerID plus one is compared with this unit's ID, so the two IDs
                // use different bases.
                for (int i = 0; i < GameManager.Instance.m_PlayerList.Count; i++)
                {
                    if (GameManager.Instance.m_PlayerList[i].m_PlayerID + 1 != m_PlayerID || m_IsMad)
                    {
                        foreach (IMoveable unit in GameManager.Instance.m_PlayerList[i].m_UnitList.Values)
                        {
                            UnitAI combat = unit as UnitAI;

                            if (combat == null || combat.GetComponent<TowerNode_Building>() == m_IgnoreTarget || combat == this)
                                continue;
                            if (combat.TowerNode_Building.IsSameRegionAsPoint(m_CurrentPoint) == true)
                            {
                                float dist = Mathf.Sqrt(Mathf.Pow(m_CurrentPoint.X - combat.m_CurrentPoint.X, 2) +
                                  Mathf.Pow(m_CurrentPoint.Y - combat.m_CurrentPoint.Y, 2));
                                // Workers are never targeted; any worker closer than 12 is scared
                                // instead.
                                if (combat is WorkerAI)
                                {
                                    if (dist < 12)
                                        (combat as WorkerAI).Scare();
                                    continue;
                                }
                                    

                                if (m_CurrentTarget == null)
                                {
                                    m_CurrentTarget = combat.GetComponent<TowerNode_Building>();
                                    future = dist;
                                }

                                if (future > dist)
                                {
                                    m_CurrentTarget = combat.GetComponent<TowerNode_Building>();
                                    future = dist;
                                }
                            }



                        }
                    }
                }


                

                // Walks back over at most the last 20 path cells and repaths on the first closed
                // one. With 30 cells, j runs from 29 down to 10; index 0 is never checked.
                if (m_Path != null && m_Path.Count > 0)
                    for (int j = m_Path.Count - 1; j > Mathf.Max(0, m_Path.Count - 21); j--)
                    {
                        if (PathingManager.m_Instance.CheckClosedState(m_Path[j]))
                        {
                            Repath();
                            break;
                        }
                    }


                // A new target clears the ignore and counts as reached within two cells on both
                // axes. Otherwise a path is requested. With no target at all, TempIgnore runs for
                // one second.
                if (m_CurrentTarget != null)
                {
                    if (m_OldTarget != m_CurrentTarget)
                    {
                        // Returning here leaves m_Recalculate set, so the search repeats on the
                        // next call.
                        if (m_CurrentPoint == null)
                            return;
                        m_IgnoreTarget = null;
                        m_OldTarget = m_CurrentTarget;

                        Point test = m_CurrentTarget.getClosestVacantPositionFromPoint(m_CurrentPoint);
                        if (test != null && Mathf.Abs(m_CurrentPoint.X - test.X) <= 2 && Mathf.Abs(m_CurrentPoint.Y - test.Y) <= 2)
                        {
                            m_TargetReached = true;
                            m_TargetPoint = test;
                            Debug.LogError("Target Reached");
                        }
                        else if ((m_TargetPoint = m_CurrentTarget.getClosestVacantPositionFromPoint(m_CurrentPoint)) != null && m_Repathing == false)
                        {
                            m_Repathing = true;
                            SetTarget(m_TargetPoint);
                        }
                    }
                }
                else
                    StartCoroutine(TempIgnore(1.0f, true));


            }

            m_Recalculate = false;

        }
    }

    /// <summary>
    /// Damage is quartered against units and in the tutorial, then rounded to two decimals through
    /// N2 text. For example 0.2 becomes 0.05.
    /// </summary>
    protected override void DoAction()
    {
        float dmg = m_Damage;
        if (m_CurrentTarget.GetComponent<UnitAI>() != null || (CampaignQuest.CampaignActive && CampaignQuest.Instance is TutorialHelpers))
            dmg *= 0.25f;    // Reduce damage against units to creare better balance and stop XP boosting.
        dmg = float.Parse(dmg.ToString("N2"));

        // Online, only the local owner sends the hit, using 0-based player indices. Offline the
        // hit is applied directly, and a kill is counted only when the destroyed target is a unit.
        if (GameManager.Instance.m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
        {
            if (GameManager.Instance.m_PlayerList[this.m_PlayerID -1 ].m_IsLocalPlayer)
                NetworkManager.DamageEntity(this.m_PlayerID - 1, m_CurrentTarget.m_HitPoints.PlayerID - 1, m_CurrentTarget.m_TowerID, dmg);
        }
        else {
            bool destroyed = m_CurrentTarget.TakeHit(m_PlayerID - 1, dmg, DamageType.EXPLOSIVE);
            if (destroyed && m_CurrentTarget.GetComponent<UnitAI>() != null)
                MonoBehaviourSingleton<GameStatisticsManager>.Instance.UnitKilled(m_PlayerID - 1);
        }
    }
}
