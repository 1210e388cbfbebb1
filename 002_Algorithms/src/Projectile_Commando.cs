/*
 * On landing, finds the first tower collider within 2 units on the given layer mask, taken as one
 * whose Hitpoints are neither ground nor air. With a creator, it marks that tower
 * commando-infected. Without one, and only when a UnitMovementTurnDemo instance exists, it queues
 * delayed damage through that demo's coroutine and spreads infection to a connected tower. It then
 * plays the explosion prefab and runs the base landing.
 */
using System;
using UnityEngine;

public class Projectile_Commando : Projectile_Base
{
    public GameObject m_ExplodePrefab;
    public GameObject m_DamageTowerExplodePrefab;
    public GameObject m_KnightPrefab;

    [NonSerialized]
    public bool m_shouldSkipAnnounce;

    protected override void HandleProjectileFinishedFlight(Vector3 a_PathPoint, bool a_Successful, float a_Rotation,
        string a_RegisteredID)
    {
        Collider[] colliders = Physics.OverlapSphere(m_Transform.position, 2.0f, 131072);
        foreach (Collider col in colliders)
        {
            Hitpoints hp = col.GetComponent<Hitpoints>();
            if (hp != null && !hp.m_isGroundUnit && !hp.m_isAirUnit)
            {
                if (m_MyProjectile.m_Creator != null)
                {
                    col.GetComponent<TowerNode_Building>().m_isCommandoInfected = true;
                    Instantiate(m_DamageTowerExplodePrefab, m_Transform.position, Quaternion.identity);
                }
                else
                {
                    if (UnitMovementTurnDemo.m_Instance != null)
                    {
                        UnitMovementTurnDemo.m_Instance.StartCoroutine(
                            UnitMovementTurnDemo.m_Instance.DelayCommandoEffect(0, m_Damage, hp,
                                m_DamageTowerExplodePrefab));
                        Instantiate(m_DamageTowerExplodePrefab, m_Transform.position, Quaternion.identity);
                        DamageConnectedTowers(col);
                    }
                }

                // Only the first matching tower is affected.
                break;
            }
        }

        if (m_ExplodePrefab != null)
        {
            Instantiate(m_ExplodePrefab, m_Transform.position, Quaternion.identity);
        }

        base.HandleProjectileFinishedFlight(a_PathPoint, a_Successful, a_Rotation, a_RegisteredID);
    }

    protected void DamageConnectedTowers(Collider a_Collider)
    {

        float knightDelay = 0.0f;
        // Walks from the hit tower's node up past wall segments to the next parent. That parent is
        // marked infected under the FlingProjectile's player ID, and a knight visual is sent with
        // the accumulated delay.
        TowerNode parentNode = a_Collider.GetComponent<TowerNode_Building>().m_ThisTowerNode;
        if (parentNode.m_ParentNode != null)
        {
            TowerNode connectedNode = TraverseParentWalls(parentNode, ref knightDelay);
            if (connectedNode == null)
            {
                return;
            }
            GameObject connectedTower = connectedNode.m_ThisTowerGO;
            TowerNode_Building connectedTowerNode = connectedTower.GetComponent<TowerNode_Building>();
            connectedTowerNode.m_isCommandoInfected = true;
            connectedTowerNode.m_SaboteurInfectionOwnerID =
                GetComponent<FlingProjectile>().m_PlayerID;
           

            SendKnight(connectedTower, a_Collider.transform, knightDelay);
        }
    }

    /// <summary>
    /// Walks up through wall segments to the first non-wall parent and adds 0.1 of delay per step.
    /// Gives null when the chain of walls ends with no parent.
    /// </summary>
    protected TowerNode TraverseParentWalls(TowerNode node, ref float delay)
    {
        // Each step adds 0.1. Starting from a tower whose parent chain is wall, wall, tower, three
        // calls give a delay of 0.3 and return the last tower.
        delay += 0.1f;
        if (node.m_ParentNode != null && node.m_ParentNode.m_isWallSegment)
        {
            return TraverseParentWalls(node.m_ParentNode, ref delay);
        }
        else
        {
            return node.m_ParentNode;
        }
    }

    protected void SendKnight(GameObject a_TargetGO, Transform a_OriginT, float a_Delay)
    {
        // The knight spawns 1 unit above the origin, faces a point 1 unit above the target, and is
        // destroyed after a_Delay seconds, so a 0.3 delay shows it for 0.3 seconds.
        Vector3 spawnPos = a_OriginT.position + Vector3.up * 1.0f;
        GameObject knight = Instantiate(m_KnightPrefab, spawnPos, Quaternion.identity) as GameObject;
        knight.transform.LookAt(a_TargetGO.transform.position + Vector3.up * 1.0f);
        Destroy(knight, a_Delay);
    }
}
