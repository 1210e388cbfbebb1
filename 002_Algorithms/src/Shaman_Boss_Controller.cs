/*
 * Drives a boss tower's attack choice. Start fetches the flinger and building components on the
 * same object and marks the flinger as a boss flinger. Update then counts time and, every two
 * seconds while the building's cooldown has run out, runs ChooseTarget and then FireAtTarget.
 * ChooseTarget refills the shared m_BestShot with the best-scoring enemy across every AI shot.
 * FireAtTarget reads it to fire either one deviated projectile or, for rapid-fire boss shots, the
 * three-shot ComboStrike coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Shaman_Boss_Controller : MonoBehaviour
{
    const float CALC_INTERVAL = 2;
    /// <summary>
    /// ComboStrike indexes both arrays by shot number 0 to 2, so each needs at least three entries.
    /// </summary>
    public string[] m_ComboAnimations;
    public float[] m_ComboTimings;

    float m_CalcTimer;
    TowerNode_Flinger m_Flinger;
    TowerNode_Building m_Building;
    ShotPref m_BestShot = new ShotPref();
    TargetEvaluationType m_CurTargetEvalType = TargetEvaluationType.DISTANCE;


	void Start ()
    {
        m_Flinger = GetComponent<TowerNode_Flinger>();
        m_Building = GetComponent<TowerNode_Building>();
        m_Flinger.IsBossFlinger = true;
	}
	
	void Update ()
    {
        m_CalcTimer += Time.deltaTime;
        if (m_CalcTimer > CALC_INTERVAL)
        {
            if (m_Building.CooldownRemaining <= 0)
            {
                ChooseTarget();
                FireAtTarget();
            }
            // The timer resets even when the cooldown blocks firing, so a blocked boss waits a
            // full interval before it checks again.
            m_CalcTimer = 0;
        }
	}

    void ChooseTarget()
    {
        // Cleared first, so a pass that finds no enemy in range leaves m_Target null and
        // FireAtTarget does nothing.
        m_BestShot.Clear();

        for (int i = 0; i < m_Flinger.m_AIShots.Count; i++)
        {
            List<TowerNode_Building> TargetUnits = m_Flinger.DetectEnemies(m_Flinger.m_AIShots[i].Range, m_Flinger.m_AIShots[i].AttackUnits);

            for (int j = 0; j < TargetUnits.Count; j++)
            {
                float ActiveTargetDistance = TargetUnits[j].transform.position.HeightlessDistance(transform.position);

                // Detected enemies are checked again on the ground plane, and a target exactly at
                // the range is rejected.
                if (m_Flinger.m_AIShots[i].Range > ActiveTargetDistance)
                {
                    int CurScore = 0;
                    switch (m_CurTargetEvalType)
                    {
                        case TargetEvaluationType.DISTANCE:
                            {
                                // Closer targets score higher through integer division: a target
                                // 20 units away scores 100 / 20 = 5, and anything past 100 units
                                // scores 0. A distance that rounds to 0 counts as 1.
                                CurScore = 100 / Mathf.Max(1, Mathf.RoundToInt(ActiveTargetDistance));
                            }

                            break;

                        case TargetEvaluationType.HIGHESTSCORE:
                            {
                                CurScore = TargetUnits[j].GetAIScore();
                            }
                            break;
                    }
                    
                    // The first candidate is taken whatever its score, which matters when every
                    // score is 0, as with distance scores past 100 units.
                    if (m_BestShot.m_Target == null)
                    {
                        m_BestShot.m_Score = CurScore;
                        m_BestShot.m_Target = TargetUnits[j];
                        m_BestShot.m_Shot = m_Flinger.m_AIShots[i];
                        continue;
                    }
                    else if (m_BestShot.m_Score < CurScore)
                    {
                        // Only a strictly higher score replaces the best, so on a tie the earlier
                        // shot and the earlier enemy are kept.
                        m_BestShot.m_Score = CurScore;
                        m_BestShot.m_Target = TargetUnits[j];
                        m_BestShot.m_Shot = m_Flinger.m_AIShots[i];
                    }
                }
            }
        }
    }
    
    void FireAtTarget()
    {
        // Only boss shot preferences fire; any other shot type chosen as best leaves the boss idle
        // for this cycle.
        if (m_BestShot.m_Target != null && m_BestShot.m_Shot is AIShotPrefBoss )
        {
            if ((m_BestShot.m_Shot as AIShotPrefBoss).IsRapidFire)
            {
                StartCoroutine(ComboStrike());
            }
            else
            {
                m_Flinger.FireProjectileAtTargetWithDeviation(m_BestShot.m_Shot.m_ShotID, m_BestShot.m_Target.transform.position, GameManager.Instance.GetTrackedID(true), 15);
            }               
        }
    }
    
    IEnumerator ComboStrike()
    {
        int _ShotsFired = 0;
        // The position is captured once, so all three shots aim where the target stood at the
        // start. The shot ID is read from m_BestShot on every pass, so it follows any newer
        // ChooseTarget.
        Vector3 _TargetPos = m_BestShot.m_Target.transform.position;
        while(_ShotsFired < 3)
        {
            m_Flinger.ChangeFireAnimation(m_ComboAnimations[_ShotsFired]); 
            m_Flinger.m_FlingAnimationDelay = m_ComboTimings[_ShotsFired];
            m_Flinger.FireProjectileAtTargetWithDeviation(m_BestShot.m_Shot.m_ShotID, _TargetPos, GameManager.Instance.GetTrackedID(true), 15);
            Debug.LogError("Boss Fire");
            // The next shot waits for the full length of the clip just used, looked up by the same
            // name in the flinger's animation.
            yield return new WaitForSeconds(m_Flinger.m_FlingerAnimator.m_FlingAnimation[m_ComboAnimations[_ShotsFired]].length);
            _ShotsFired++;
        }
    }
}

/// <summary>
/// Holds the best candidate found so far: its score, the AI shot that reaches it and the target; a
/// null m_Target means there is no candidate yet.
/// </summary>
class ShotPref
{ 
    public int m_Score;
    public AIShotPref m_Shot;
    public TowerNode_Building m_Target;

    public void Clear()
    {
        m_Score = 0;
        m_Shot = null;
        m_Target = null;
    }
}
