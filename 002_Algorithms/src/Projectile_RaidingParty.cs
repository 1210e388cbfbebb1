/*
 * On landing, damages the first Hitpoints target within two units on layer 17 that is neither a
 * ground nor an air unit, and spawns the tower-hit explosion for it. It then spawns the general
 * explosion and runs base handling. A separate routine starts at a hit building. It walks up
 * consecutive wall segments to the first non-wall ancestor and down each child's wall chain to its
 * first non-wall node. For each end point it schedules delayed damage and sends a knight toward
 * it, and each node stepped through adds 0.1 seconds of delay.
 */
using UnityEngine;

public class Projectile_RaidingParty : Projectile_Base
{
    public GameObject m_ExplodePrefab;
    public GameObject m_DamageTowerExplodePrefab;
    public GameObject m_KnightPrefab;
    public string[] m_MiniKnightAnimations;

    protected override void HandleProjectileFinishedFlight(Vector3 a_PathPoint, bool a_Successful, float a_Rotation, string a_RegisteredID)
    {
        // The radius here is a fixed two units, not the inherited splash radius.
        Collider[] intersectTargets = Physics.OverlapSphere(m_Transform.position, 2.0f, (1 << 17));
        bool hitDamageableTarget = false;

        foreach (Collider intersectTarget in intersectTargets)
        {
            Hitpoints hp = intersectTarget.GetComponent<Hitpoints>();

            // The break after the first match means at most one target is damaged per landing,
            // chosen by its order in the overlap results.
            if (hp != null && hp.m_isGroundUnit == false && hp.m_isAirUnit == false)
            {
                // Damage is credited to the owner's player index, which is one below the owner ID.
                hp.ApplyDamage(m_MyProjectile.m_OwnerID - 1, m_Damage, DamageType.EXPLOSIVE);
                hitDamageableTarget = true;

                if (m_DamageTowerExplodePrefab != null)
                {
                    GameObject.Instantiate(m_DamageTowerExplodePrefab, m_Transform.position, Quaternion.identity);
                }

                break;
            }
        }

        if (hitDamageableTarget == false)
        {
            foreach (Collider intersectTarget in intersectTargets)
            {
                    Hitpoints hp = intersectTarget.GetComponent<Hitpoints>();
                    if (hp == null)
                    {
                        if (intersectTarget.name.StartsWith("Node_WALLSEGMENT") == true)
                        {
                            break;
                        }
                    }
            }
        }

        if (m_ExplodePrefab != null)
        {
            GameObject.Instantiate(m_ExplodePrefab, m_Transform.position, Quaternion.identity);
        }

        base.HandleProjectileFinishedFlight(a_PathPoint, a_Successful, a_Rotation, a_RegisteredID);
    }

    /// <summary>
    /// The collider must carry a TowerNode_Building, because its tower node is read without a null
    /// check.
    /// </summary>
    protected void DamageConnectedTowers(Collider a_Collider)
    {
        float delay = 0.0f;

        TowerNode node = a_Collider.GetComponent<TowerNode_Building>().m_ThisTowerNode;
        if (node.m_ParentNode != null)
        {
            // Delay starts at zero and gains 0.1 per step. For example, two wall parents above a
            // tower give 0.1, then 0.2, then 0.3 seconds.
            TowerNode parentNode = TraverseParentWalls(node, ref delay);

            if (parentNode != null)
            {
                GameObject delayNode = parentNode.m_ThisTowerGO;

                // The damage coroutine runs on the shared UnitMovementTurnDemo instance, so it is
                // not tied to this projectile's lifetime.
                UnitMovementTurnDemo.m_Instance.StartCoroutine(UnitMovementTurnDemo.m_Instance.DelayDamage(delay, m_Damage, delayNode.GetComponent<Hitpoints>(), m_DamageTowerExplodePrefab));

                SendKnight(delayNode, a_Collider.transform, delay);
            }
        }

        foreach (TowerNode child in node.m_ChildNodes)
        {
            // Delay resets for each child, so every chain is timed from the hit building on its
            // own.
            delay = 0.0f;

            // The child itself counts as a step. A non-wall child gets 0.1 seconds, and one wall
            // segment before a tower gives 0.2 seconds.
            TowerNode childNode = TraverseChildWalls(child, ref delay);

            GameObject delayNode = childNode.m_ThisTowerGO;

            if (delayNode != null)
            {
                UnitMovementTurnDemo.m_Instance.StartCoroutine(UnitMovementTurnDemo.m_Instance.DelayDamage(delay, m_Damage, delayNode.GetComponent<Hitpoints>(), m_DamageTowerExplodePrefab));

                SendKnight(delayNode, a_Collider.transform, delay);
            }
        }
    }

    /// <summary>
    /// Returns the first ancestor that is not a wall segment, or null when the node has no parent.
    /// </summary>
    protected TowerNode TraverseParentWalls(TowerNode node, ref float delay)
    {
        delay += 0.1f;

        if (node.m_ParentNode != null && node.m_ParentNode.m_isWallSegment == true)
        {
            return TraverseParentWalls(node.m_ParentNode, ref delay);
        }

        return node.m_ParentNode;
    }

    /// <summary>
    /// Follows only the first child of each wall segment, so a wall segment is expected to have at
    /// least one child.
    /// </summary>
    protected TowerNode TraverseChildWalls(TowerNode node, ref float delay)
    {
        delay += 0.1f;

        if (node.m_isWallSegment == true)
        {
            return TraverseChildWalls(node.m_ChildNodes[0], ref delay);
        }

        return node;
    }

    protected void SendKnight(GameObject a_TargetGO, Transform a_OriginT, float a_Delay)
    {
        Vector3 spawnPoint = a_OriginT.position + (Vector3.up * 1.0f);
        GameObject knight = GameObject.Instantiate(m_KnightPrefab, spawnPoint, Quaternion.identity) as GameObject;
        knight.transform.LookAt(a_TargetGO.transform.position + (Vector3.up * 1.0f)); 

        // Integer Random.Range excludes the upper bound, so the index stays inside the array,
        // which must not be empty.
        knight.GetComponentInChildren<Animation>().Play(m_MiniKnightAnimations[Random.Range(0, m_MiniKnightAnimations.Length)]);

        // The knight is destroyed after the same delay that was passed to the damage coroutine.
        GameObject.Destroy(knight, a_Delay);
    }
}
