/*
 * Scene component holding a mission's setup: its type, resources, neutral towers, per-team rules
 * and occupy waypoints. The arrays start with one resource slot, one neutral tower slot and two
 * team slots, each null until filled.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class Mission : MonoBehaviour
{
    public enum MissionType
    {
        Death_Match,
        King_Of_The_Hill,
        Campaign
    }

    public string m_MissionName;
    public bool m_RandomSort;
    public bool m_TeamShareMainBase; 
    public MissionType m_Type;
    public Resource[] m_Resources = new Resource[1];
    public TowerNode[] m_NeutralTowers = new TowerNode[1];
    public TeamSpecification[] m_TeamRules = new TeamSpecification[2];
    public List<OccupyWaypoint> m_OccupyObjectiveWaypoints = new List<OccupyWaypoint>();
    public bool m_LastManStanding = true;
}
