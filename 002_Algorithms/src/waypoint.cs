/*
 * Spawns a race's main base on the ground under this waypoint. Start caches the transform and
 * hides the waypoint's renderer. SpawnTower resets the waypoint's scale to one while sizing its
 * box collider to the old scale, raycasts down for ground and places the race's prefab there. It
 * then marks the tower's footprint in the environment collision map and reports the tower to an
 * active campaign.
 */
using System.Collections.Generic;
using UnityEngine;

public class Waypoint : MonoBehaviour
{
    public GameObject m_HumanMainBasePrefab;
    public GameObject m_LizardMainBasePrefab;
    public GameObject m_UndeadMainBasePrefab;
    public bool m_DontSpawnKeep = false;

    protected Transform m_Transform;

    void Start()
    {
        m_Transform = transform;
        GetComponent<Renderer>().enabled = false;
    }

    public TowerNode_Building SpawnTower(Race _Race)
    {
        TowerNode_Building _Tower = null;
        // Only the x scale is read, so the collider becomes a cube of that width.
        float _OldScale = m_Transform.localScale.x;
        m_Transform.localScale = Vector3.one;
        (GetComponent<Collider>() as BoxCollider).size = Vector3.one * _OldScale;
        Vector2 _Offset = Vector2.zero;
        Vector3 _OriginalTowerPos = m_Transform.position + new Vector3(_Offset.x, 0, _Offset.y);
        RaycastHit _HitInfo;
        // The ray starts 10 units above the waypoint and reaches 20 down, so it finds ground
        // within 10 units above or below; only the Ground layer counts.
        if (Physics.Raycast(_OriginalTowerPos + Vector3.up * 10, Vector3.down, out _HitInfo, 20, 1 << LayerMask.NameToLayer("Ground")))
        {
            _OriginalTowerPos = _HitInfo.point;
            var _TowerGO = Instantiate(GetMainBasePrefab(_Race.m_PlayerRace), _OriginalTowerPos, Quaternion.identity) as GameObject;
            _Tower = _TowerGO.GetComponent<TowerNode_Building>();
            List<Point> _NewMapPoints = null;
            // The footprint check uses half the tower's x and z lengths as extents. With no
            // EnvironmentManager, or once a collision was already found, the tower gets a null
            // point list before PaintCollisionMap.
            if (EnvironmentManager.Instance != null && !EnvironmentManager.Instance.m_CollisionFound)
            {
                _NewMapPoints = EnvironmentManager.Instance.CheckCollision(m_Transform.position.x, transform.position.z,
                    new Vector2(_Tower.m_xLength / 2, _Tower.m_zLength / 2), 0.0f, new List<Point>(), true);
            }

            _Tower.m_CollisionMapPoints = _NewMapPoints;
            _Tower.PaintCollisionMap();
        }
        else
        {
            Debug.LogError("[" + name + "] Raycast yielded no collision! Cannot instantiate tower here");
        }

        if (CampaignQuest.Instance != null)
        {
            CampaignQuest.Instance.NewTowerBuilt(_Tower);
        }

        // When no ground was hit, the return value is null.
        return _Tower;
    }

    GameObject GetMainBasePrefab(Race.RaceType _PlayerRace)
    {
        // A race without a matching case returns null.
        switch (_PlayerRace)
        {
            case Race.RaceType.Human:
                return m_HumanMainBasePrefab;
            case Race.RaceType.Lizardmen:
                return m_LizardMainBasePrefab;
            case Race.RaceType.Undead:
                return m_UndeadMainBasePrefab;
        }
        return null;
    }
}
