/*
 * Represents one participant in a match. It owns the player's towers, units, warriors and buff
 * nodes, tracks gold, gems, score and objectives, and raises change events for the counts. For
 * AI-controlled players, Update runs two timed phases. The firing phase picks the highest-scoring
 * enemy in range for each cluster group of offensive flingers. The building phase fires build
 * projectiles at the best unoccupied AI waypoint of each group. AddTower and RemoveTower keep
 * m_Towers and the per-cluster flinger table in step. Initialize fills the identity fields from a
 * PlayerModel, the plain data carrier at the end of the file.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Floor added in both deviation formulas in Update. At an accuracy of 1 the deviation is
    /// exactly this value.
    /// </summary>
    private const float BASE_AI_SHOT_DEVIATION = 2.0f;

    [SerializeField]
    private Projectile m_CalcProj;
    public string m_PlayerName;
    public string m_PlayerNameFull;
    public int m_PlayerColor;
    public int m_PersonalTowerID;
    public bool m_IsLocalPlayer;
    public bool m_isAIController;
    public bool m_InActive;
    /// <summary>
    /// Compared against 1 in AddBuff and passed to the statistics manager in TowerDestroyed.
    /// </summary>
    public int m_PlayerID; // Temp identifier
    public string m_UserCode;
    public int m_ScreenID = 0;

    public int m_TowerCount = 0;
    public List<TowerNode_Building> m_Towers = new List<TowerNode_Building>();

    public enum PlayerState
    {
        Player,
        Disconnected,
        Left_Game,
        Neutral
    }

    public Race m_Race = new Race(Race.RaceType.Human);

    public List<GameObjective> m_PlayerObjectives = new List<GameObjective>();

    public List<Controller> m_ControllerList = new List<Controller>();

    public string m_LastTargetted = "-1";
    public string m_LastBuilt = "-1";
    public string m_LastShotFrom = "-1";

    /// <summary>
    /// Keyed by the unit's Transform. AddUnit throws on a duplicate key, and RemoveUnit ignores
    /// keys that are absent.
    /// </summary>
    public Dictionary<Transform, IMoveable> m_UnitList = new Dictionary<Transform, IMoveable>();
    public List<WorkerAI> m_WorkerList = new List<WorkerAI>();
    public int WarriorsCount
    {
        get 
        {
            return m_WarriorList.Count;
        }
    }
    /// <summary>
    /// Changed only through AddWarrior and RemoveWarrior, which raise m_NumWarriorsChangedEvent
    /// with the new count.
    /// </summary>
    private List<CombatAI> m_WarriorList = new List<CombatAI>();

    public List<BaseBuffNode> m_BuffNodes = new List<BaseBuffNode>();

    // AI Data
    private Dictionary<int, List<TowerNode_Flinger>> m_OffensiveTowers = new Dictionary<int, List<TowerNode_Flinger>>();
    /// <summary>
    /// m_OffensiveTowers maps an AI cluster group to its flingers that have AI shots. m_TowerKeys
    /// lists the same groups in the order they were first registered, and Update walks the groups
    /// through it. A group stays in both after its last flinger is removed, which leaves an empty
    /// list.
    /// </summary>
    private List<int> m_TowerKeys = new List<int>();

    public event System.Action<int> m_GoldChangedEvent;
    public event System.Action<int> m_GemsChangedEvent;
    public event System.Action<int> m_NumWarriorsChangedEvent;
    /// <summary>
    /// Unlike the three declarations above, this one is not an event. AddPoints changes the score
    /// only when it has a subscriber.
    /// </summary>
    public System.Action<int> m_ScoreChangedEvent;
    
    /// <summary>
    /// NonSerialized stops Unity from saving these values, so they start at zero rather than at an
    /// inspector value.
    /// </summary>
    [System.NonSerialized]
    public int m_GoldCount;
    [System.NonSerialized]
    public int m_GemCount;

    private int m_CurrentScore;

    public Texture m_Avatar;

    public CommanderData m_Commander;
    private PlayerModel m_PlayerModelData;

    /// <summary>
    /// Seconds since the last firing phase and since the last build. Both grow only while Update
    /// gets past its early checks.
    /// </summary>
    private float m_AITimer = 0;
    private float m_BuildTimer = 0;

    /// <summary>
    /// Recomputed at each firing phase and reused by the build phase. Building therefore uses the
    /// deviation from the latest firing phase, which is zero before the first one.
    /// </summary>
    private float m_CurrentShotDeviation = 0;
    /// <summary>
    /// The flinger that fired the last AI shot. Its targets score 100 lower in the next phase,
    /// which spreads shots across flingers.
    /// </summary>
    private TowerNode_Flinger m_LastFlinger = null;

    public int m_NumInSpawnQueue;

    // Score Methods
    public PlayerModel PlayerModelData
    {
        get
        {
            return m_PlayerModelData;
        }
    }

    public int CurrentPoints
    {
        get
        {
            return m_CurrentScore;
        }
    }

    /// <summary>
    /// Runs the AI each frame in two phases that share m_CurrentShotDeviation. Firing happens every
    /// m_AIShotSpeed seconds, and building happens once m_BuildTimer passes m_AIBuildSpeed. Both
    /// limits are read from the CampaignQuest singleton.
    /// </summary>
    public void Update()
    {
        if (m_isAIController && GameManager.Instance.m_CurrentState == GameManager.GameState.Running)
        {
            // && binds tighter than ||, so the AI pauses when there is no BookManager, or when the
            // book is active during a campaign.
            if (MonoBehaviourSingleton<BookManager>.Instance == null || MonoBehaviourSingleton<BookManager>.Instance.IsActive && CampaignQuest.CampaignActive)
            {
                return;
            }
            m_AITimer += Time.deltaTime;
            m_BuildTimer += Time.deltaTime;
            if (m_AITimer >= MonoBehaviourSingleton<CampaignQuest>.Instance.m_AIShotSpeed)
            {
                bool _HasFired = false;
                // Deviation adapts to the player in stats slot 0. After more than 10 shots it is
                // (1 - Accuracy) * m_AIMaxDeviation + 2, so an accuracy of 0.8 with a maximum of
                // 10 gives 0.2 * 10 + 2 = 4. Before that, accuracy is taken as 0.75, which gives
                // 0.25 * 10 + 2 = 4.5.
                if (MonoBehaviourSingleton<GameStatisticsManager>.Instance.GetAllPlayersStats()[0].ShotCount > 10)
                {
                    m_CurrentShotDeviation = (1 - MonoBehaviourSingleton<GameStatisticsManager>.Instance.GetAllPlayersStats()[0].Accuracy) * MonoBehaviourSingleton<CampaignQuest>.Instance.m_AIMaxDeviation + BASE_AI_SHOT_DEVIATION;
                }
                else
                {
                    m_CurrentShotDeviation = (0.25f) * MonoBehaviourSingleton<CampaignQuest>.Instance.m_AIMaxDeviation + BASE_AI_SHOT_DEVIATION;
                }
                m_AITimer = 0;
                // Each cluster group fires at most one shot per phase.
                for (int u = 0; u < m_TowerKeys.Count; u++)
                {
                    bool _CanFire = false;
                    // Holds the best target so far, keyed by its score, and the shot and flinger
                    // that reach it. The default pairs hold null values until the first candidate
                    // is found.
                    KeyValuePair<int, TowerNode_Building> _KillableEnemy = new KeyValuePair<int, TowerNode_Building>();
                    KeyValuePair<AIShotPref, TowerNode_Flinger> _BestProjectile = new KeyValuePair<AIShotPref, TowerNode_Flinger>();
                    for (int offensiveTowers = 0; offensiveTowers < m_OffensiveTowers[m_TowerKeys[u]].Count; offensiveTowers++)
                    {
                        if (_CanFire)
                        {
                            break;
                        }
                        // Flingers still cooling down are skipped, and null entries are passed
                        // over.
                        if (m_OffensiveTowers[m_TowerKeys[u]][offensiveTowers] != null && m_OffensiveTowers[m_TowerKeys[u]][offensiveTowers].ThisBuilding.CooldownRemaining <= 0)
                        {
                            // Go through each projectile
                            for (int projectileIndex = 0; projectileIndex < m_OffensiveTowers[m_TowerKeys[u]][offensiveTowers].m_AIShots.Count; projectileIndex++)
                            {
                                if (_CanFire)
                                {
                                    break;
                                }
                                // Skip inactive shots
                                if (!m_OffensiveTowers[m_TowerKeys[u]][offensiveTowers].m_AIShots[projectileIndex].Active)
                                {
                                    continue;
                                }

                                // Find all enemies that are within range of the projectile.
                                List<TowerNode_Building> _Targets = m_OffensiveTowers[m_TowerKeys[u]][offensiveTowers].DetectEnemies(m_OffensiveTowers[m_TowerKeys[u]][offensiveTowers].m_AIShots[projectileIndex].Range, m_OffensiveTowers[m_TowerKeys[u]][offensiveTowers].m_AIShots[projectileIndex].AttackUnits);
                                // A shot flagged RandomTargets fires at once at a random detected
                                // enemy; the int overload of Random.Range excludes the upper
                                // bound. The return then ends Update for this frame, so no later
                                // group fires, the build phase is skipped, and neither the
                                // deviation nor the target-type checks apply.
                                if (m_OffensiveTowers[m_TowerKeys[u]][offensiveTowers].m_AIShots[projectileIndex].RandomTargets && _Targets.Count > 0)
                                {
                                    m_OffensiveTowers[m_TowerKeys[u]][offensiveTowers].FireProjectileAtTarget(m_OffensiveTowers[m_TowerKeys[u]][offensiveTowers].m_AIShots[projectileIndex].m_ShotID, _Targets[UnityEngine.Random.Range(0, _Targets.Count)].transform.position, GameManager.Instance.GetTrackedID(true));
									return;
                                }

                                for (int buildingTarget = 0; buildingTarget < _Targets.Count; buildingTarget++)
                                {
                                    float _DistanceToTarget = ClassExtensions.HeightlessDistance(_Targets[buildingTarget].transform.position, m_OffensiveTowers[m_TowerKeys[u]][offensiveTowers].m_Transform.position);
                                    // Range must strictly exceed the heightless distance, so a
                                    // target exactly at Range is ignored.
                                    if (m_OffensiveTowers[m_TowerKeys[u]][offensiveTowers].m_AIShots[projectileIndex].Range > _DistanceToTarget)
                                    {
                                        // The score is the target's AI score, minus 100 when this
                                        // flinger fired the previous AI shot. For example, a
                                        // target worth 50 from the last flinger scores -50, so a
                                        // target worth 0 from another flinger wins.
                                        int projectileScore = _Targets[buildingTarget].GetAIScore() + (m_LastFlinger == m_OffensiveTowers[m_TowerKeys[u]][offensiveTowers] ? -100 : 0); 
                                        // Only a strictly higher score replaces the best, so on a
                                        // tie the first flinger, shot and target found keep their
                                        // place.
                                        if (_KillableEnemy.Value == null)
                                        {
                                            _KillableEnemy = new KeyValuePair<int, TowerNode_Building>(projectileScore, _Targets[buildingTarget]);
                                            _BestProjectile = new KeyValuePair<AIShotPref, TowerNode_Flinger>(m_OffensiveTowers[m_TowerKeys[u]][offensiveTowers].m_AIShots[projectileIndex], m_OffensiveTowers[m_TowerKeys[u]][offensiveTowers]);
                                        }
                                        else if (_KillableEnemy.Key < projectileScore)
                                        {
                                            _KillableEnemy = new KeyValuePair<int, TowerNode_Building>(projectileScore, _Targets[buildingTarget]);
                                            _BestProjectile = new KeyValuePair<AIShotPref, TowerNode_Flinger>(m_OffensiveTowers[m_TowerKeys[u]][offensiveTowers].m_AIShots[projectileIndex], m_OffensiveTowers[m_TowerKeys[u]][offensiveTowers]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (_KillableEnemy.Value != null && _BestProjectile.Key.m_ShotID != -1)
                    {
                        // The unit and tower checks run only on the chosen pair. When they reject
                        // it, this group fires nothing this phase, even if another candidate would
                        // have passed.
                        if (!_BestProjectile.Key.AttackUnits && _KillableEnemy.Value.m_HitPoints.m_isGroundUnit)
                        {
                            continue;
                        }
                        if (!_BestProjectile.Key.AttackTowers && !_KillableEnemy.Value.m_HitPoints.m_isGroundUnit)
                        {
                            continue;
                        }
                        // Remembered so that the next phase applies the -100 penalty to this
                        // flinger's targets.
                        m_LastFlinger = _BestProjectile.Value;
                        _BestProjectile.Value.FireProjectileAtTargetWithDeviation(_BestProjectile.Key.m_ShotID, _KillableEnemy.Value.transform.position, GameManager.Instance.GetTrackedID(true), m_CurrentShotDeviation);
                        _HasFired = true;
                        _CanFire = true;
                    }
                }
                // When no group fired, 2 seconds are added to the build timer, which brings the
                // next build sooner.
                if (!_HasFired)
                {
                    m_BuildTimer += 2;
                }
            }
            if (MonoBehaviourSingleton<CampaignQuest>.Instance.m_AIBuildSpeed < m_BuildTimer)
            {
                // Without a waypoint manager, or with construction disabled, Update returns here
                // and m_BuildTimer keeps growing, so building starts as soon as it is enabled.
                if (MonoBehaviourSingleton<AIWaypointManager>.Instance != null)
                {
                    if (!MonoBehaviourSingleton<AIWaypointManager>.Instance.m_ConstructionEnabled)
                    {
                        return;
                    }
                    // Refreshes the waypoint scores before they are compared below.
                    MonoBehaviourSingleton<AIWaypointManager>.Instance.GenerateWaypointScore();
                }
                else
                {
                    return;
                }

                bool _HasBuilt = false;
                for (int u = 0; u < m_TowerKeys.Count; u++)
                {
                    if (!MonoBehaviourSingleton<AIWaypointManager>.Instance.IsConstructionGroupEnabled(m_TowerKeys[u]))
                    {
                        continue;
                    }
                    // Reset for each group, so the check after the loop sees only the last group
                    // that got this far.
                    _HasBuilt = false;
                    // Waypoints
                    if (!GameManager.Instance.m_AIWaypoints.ContainsKey(m_TowerKeys[u]))
                    {
                        continue;
                    }

                    KeyValuePair<float, AIWaypoint> _BestWaypoint = new KeyValuePair<float, AIWaypoint>();
                    TowerNode_Flinger _BestFlinger = null;
                    for (int waypoint = 0; waypoint < GameManager.Instance.m_AIWaypoints[m_TowerKeys[u]].Count; waypoint++)
                    {
                        if (_HasBuilt)
                        {
                            break;
                        }
                        // Skip Waypoints that are occupied
                        if (GameManager.Instance.m_AIWaypoints[m_TowerKeys[u]][waypoint].IsWaypointOccupied)
                        {
                            continue;
                        }
                        // Any owned tower counts here, not only those in m_OffensiveTowers, as
                        // long as it passes the filters below.
                        for (int activeTower = 0; activeTower < m_Towers.Count; activeTower++)
                        {
                            // Skip not ready/non flinger towers
                            // Skip towers not in range
                            // Skip towers that don't match the cluster
                            if (m_Towers[activeTower] == null || m_Towers[activeTower].CooldownRemaining > 0 || m_Towers[activeTower].m_TowerNodeFlinger == null || m_Towers[activeTower].m_TowerNodeFlinger.m_ThingsToFling.Length < 1 || Vector3.Distance(m_Towers[activeTower].transform.position, GameManager.Instance.m_AIWaypoints[m_TowerKeys[u]][waypoint].transform.position) - GameManager.Instance.m_AIWaypoints[m_TowerKeys[u]][waypoint].m_DesiredRadius > m_Towers[activeTower].m_TowerNodeFlinger.m_ProjectileRange || m_Towers[activeTower].m_TowerNodeFlinger.m_AIClusterGroup != m_TowerKeys[u])
                            {
                                // Reach allows for the waypoint's radius. A tower 30 units from a
                                // waypoint with m_DesiredRadius 5 needs an m_ProjectileRange of at
                                // least 25.
                                continue;
                            }
                            // Make sure this is the type of projectile this waypoint wants to use.
                            if (m_Towers[activeTower].m_TowerNodeFlinger.HasTowerOfType(GameManager.Instance.m_AIWaypoints[m_TowerKeys[u]][waypoint].m_DesiredTowerAtPoint))
                            {
                                // Do raycast projectile path check
                                if (!m_Towers[activeTower].CheckProjectilePath(GameManager.Instance.m_AIWaypoints[m_TowerKeys[u]][waypoint].transform.position))
                                {
                                    // Only pairings for which CheckProjectilePath returns false
                                    // reach this point. The waypoint's current score decides
                                    // between waypoints.
                                    float _WaypointScore = GameManager.Instance.m_AIWaypoints[m_TowerKeys[u]][waypoint].m_CurrentScore;
                                    if (_BestWaypoint.Value == null)
                                    {
                                        _BestWaypoint = new KeyValuePair<float, AIWaypoint>(_WaypointScore, GameManager.Instance.m_AIWaypoints[m_TowerKeys[u]][waypoint]);
                                        _BestFlinger = m_Towers[activeTower].m_TowerNodeFlinger;
                                    }
                                    else if (_BestWaypoint.Key < _WaypointScore)
                                    {
                                        _BestWaypoint = new KeyValuePair<float, AIWaypoint>(_WaypointScore, GameManager.Instance.m_AIWaypoints[m_TowerKeys[u]][waypoint]);
                                        _BestFlinger = m_Towers[activeTower].m_TowerNodeFlinger;
                                    }
                                    else if (_BestWaypoint.Value == GameManager.Instance.m_AIWaypoints[m_TowerKeys[u]][waypoint] && m_Towers[activeTower].GetAIScore() > _BestFlinger.m_ThisBuilding.GetAIScore())
                                    {
                                        // For the same waypoint, a tower with a higher AI score
                                        // replaces the current flinger, so the strongest eligible
                                        // tower builds there.
                                        _BestWaypoint = new KeyValuePair<float, AIWaypoint>(_WaypointScore, GameManager.Instance.m_AIWaypoints[m_TowerKeys[u]][waypoint]);
                                        _BestFlinger = m_Towers[activeTower].m_TowerNodeFlinger;
                                    }
                                }
                            }
                        }

                    }

                    if (_BestWaypoint.Value != null)
                    {
                        // Fires the projectile that matches the waypoint's desired tower type,
                        // using the deviation from the latest firing phase. Resetting m_BuildTimer
                        // starts a full m_AIBuildSpeed wait.
                        _BestFlinger.FireProjectileAtTargetWithDeviation(_BestFlinger.GetProjectileIDForTowerType(_BestWaypoint.Value.m_DesiredTowerAtPoint), _BestWaypoint.Value.transform.position, GameManager.Instance.GetTrackedID(true), m_CurrentShotDeviation);
                        _HasBuilt = true;
                        m_BuildTimer = 0;
                    }
                }

                // When the last group did not build, the timer is set to 3 instead of 0, so the
                // next attempt comes 3 seconds sooner than after a build.
                if (!_HasBuilt)
                {
                    m_BuildTimer = 3f;
                }
            }
        }
    }

    /// <summary>
    /// Every tower joins m_Towers. Only flingers with at least one AI shot that are not boss
    /// flingers also join the cluster table used by the firing phase, which creates the group and
    /// its key on first use. Adding the same tower twice lists it twice.
    /// </summary>
    public void AddTower(TowerNode_Building a_NewTower)
    {
        m_Towers.Add(a_NewTower);
        if (a_NewTower.m_TowerNodeFlinger != null && a_NewTower.m_TowerNodeFlinger.m_AIShots.Count > 0 && !a_NewTower.m_TowerNodeFlinger.IsBossFlinger)
        {
            if(!m_OffensiveTowers.ContainsKey(a_NewTower.m_TowerNodeFlinger.m_AIClusterGroup))
            {
                m_OffensiveTowers[a_NewTower.m_TowerNodeFlinger.m_AIClusterGroup] = new List<TowerNode_Flinger>();
                m_TowerKeys.Add(a_NewTower.m_TowerNodeFlinger.m_AIClusterGroup);
            }
            m_OffensiveTowers[a_NewTower.m_TowerNodeFlinger.m_AIClusterGroup].Add(a_NewTower.m_TowerNodeFlinger);
        }
    }

    /// <summary>
    /// Registers a flinger for the firing phase without adding it to m_Towers and without the
    /// boss-flinger check.
    /// </summary>
    public void AddToOffensiveTowers(TowerNode_Flinger a_Flinger)
    {
        if (a_Flinger != null && a_Flinger.m_AIShots.Count > 0)
        {
            if (!m_OffensiveTowers.ContainsKey(a_Flinger.m_AIClusterGroup))
            {
                m_OffensiveTowers[a_Flinger.m_AIClusterGroup] = new List<TowerNode_Flinger>();
                m_TowerKeys.Add(a_Flinger.m_AIClusterGroup);
            }
            m_OffensiveTowers[a_Flinger.m_AIClusterGroup].Add(a_Flinger);
        }
    }

    /// <summary>
    /// Expects the flinger's cluster group to have been registered by AddTower or
    /// AddToOffensiveTowers, because the dictionary indexer throws KeyNotFoundException otherwise.
    /// The group key stays in m_TowerKeys even when its list becomes empty.
    /// </summary>
    public void RemoveTower(TowerNode_Building a_TowerToRemove)
    {
        m_Towers.Remove(a_TowerToRemove);
        if (a_TowerToRemove.m_TowerNodeFlinger != null && a_TowerToRemove.m_TowerNodeFlinger.m_AIShots.Count > 0)
        {
            m_OffensiveTowers[a_TowerToRemove.m_TowerNodeFlinger.m_AIClusterGroup].Remove(a_TowerToRemove.m_TowerNodeFlinger);
        }
    }

    /// <summary>
    /// Copies identity and controls from the model. The race is rebuilt from the commander, so
    /// m_CommanderData must be set. The avatar is replaced only when the model has one. If a
    /// PlayerController with this user code exists, it is pointed at this Player.
    /// </summary>
    public void Initialize(PlayerModel a_Player)
    {
        m_PlayerModelData = a_Player;
        m_UserCode = a_Player.m_PlayerID;

        m_PlayerName = a_Player.m_PlayerName;
        m_PlayerNameFull = a_Player.m_PlayerNameFull;
        m_IsLocalPlayer = a_Player.m_LocalPlayer;
        m_Commander = a_Player.m_CommanderData;
        m_Race = new Race(m_Commander.Race);
        m_isAIController = a_Player.m_isAIControlled;
        m_ControllerList = a_Player.m_PlayerControls;
        m_PlayerColor = a_Player.m_PlayerColor;

        if(a_Player.m_Avatar != null)
        {
            m_Avatar = a_Player.m_Avatar;
        }
        PlayerController _Controller = GameManager.Instance.GetPlayerControllerByID(m_UserCode);
        if (_Controller != null)//We may be drafting currently
        {
            GameManager.Instance.GetPlayerControllerByID(a_Player.m_PlayerID).Player = this;
        }
    }
    public void SetCommander(CommanderData a_Commander)
    {
        m_Commander = a_Commander;
    }

    /// <summary>
    /// Builds a new PlayerModel from the current fields. The avatar is not carried over.
    /// </summary>
    public PlayerModel GetPlayerModel()
    {
        return new PlayerModel(m_UserCode, m_PlayerName, m_PlayerNameFull, m_IsLocalPlayer, m_isAIController, m_PlayerColor, m_ControllerList, m_Commander);
    }

    /// <summary>
    /// Marks the player as defeated. A local player gets ghost camera mode in real-time or online
    /// games. The player also joins m_DefeatedPlayers, and time played is recorded from
    /// Time.realtimeSinceStartup.
    /// </summary>
    public void TowerDestroyed(TowerNode_Building a_Tower)
    {
        m_InActive = true;
        if (m_IsLocalPlayer)
        {
			if (!GameManager.Instance.m_GameRules.m_TurnBased || GameManager.Instance.IsOnlineGame)
            {
                ScreenManager.m_Instance.getCameraControl(m_ScreenID).ToggleGhostMode(true);
            }
        }
			
		GameManager.GetInstance ().m_DefeatedPlayers.Add (this);
        // Reduces Player count by 1.
		GameManager.GetInstance ().m_ActivePlayers--;

        MonoBehaviourSingleton<GameStatisticsManager>.Instance.SetTimePlayed(m_PlayerID, Time.realtimeSinceStartup);
    }

    /// <summary>
    /// Only units that are UnitAI get move points, and other IMoveable entries are skipped.
    /// </summary>
    public void MoveUnits(int a_Moves)
    {
        foreach (IMoveable _Move in m_UnitList.Values)
        {
            UnitAI _Unit = _Move as UnitAI;
            if (_Unit != null)
            {
                _Unit.AddMovePoints(a_Moves);
            }
        }
    }

    public void TickBuffs()
    {
        for (int u = 0; u < m_BuffNodes.Count; u++)
        {
            m_BuffNodes[u].TurnBasedTick();
        }
    }

    /// <summary>
    /// Returns false while a campaign exists and is not complete. Otherwise it returns true only
    /// when every objective is complete, so an empty list counts as complete.
    /// </summary>
    public bool CheckObjectives()
    {
        if (MonoBehaviourSingleton<CampaignQuest>.Instance != null && !MonoBehaviourSingleton<CampaignQuest>.Instance.CampaignComplete)
        {
            return false;
        }
        foreach (GameObjective _Objective in m_PlayerObjectives)
        {
            if (!_Objective.isComplete())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Matches by waypoint reference and marks every matching OccupyObjective, not just the first.
    /// </summary>
    public void CompleteOccupyObjective(OccupyWaypoint a_OccupyWaypoint)
    {
        foreach (GameObjective _Objective in m_PlayerObjectives)
        {
            if (_Objective is OccupyObjective && (_Objective as OccupyObjective).getWayPoint() == a_OccupyWaypoint)
            {
                _Objective.ToggleObjectiveState(true);
            }
        }
    }

    /// <summary>
    /// The UI is refreshed before listeners receive the new total.
    /// </summary>
    public void AddGold(int a_Quantity)
    {
        m_GoldCount += a_Quantity;
        UpdateResourceUI();
        if (m_GoldChangedEvent != null)
        {
            m_GoldChangedEvent(m_GoldCount);
        }
    }

    /// <summary>
    /// There is no lower bound, so removing more than the balance leaves a negative count.
    /// </summary>
    public void RemoveGold(int a_Quantity)
    {
        m_GoldCount -= a_Quantity;
        UpdateResourceUI();
        if (m_GoldChangedEvent != null)
        {
            m_GoldChangedEvent(m_GoldCount);
        }
    }

    public void AddGems(int a_Quantity)
    {
        m_GemCount += a_Quantity;
        UpdateResourceUI();
        if (m_GemsChangedEvent != null)
        {
            m_GemsChangedEvent(m_GemCount);
        }
    }

    /// <summary>
    /// As with RemoveGold, nothing stops the count from going below zero.
    /// </summary>
    public void RemoveGems(int a_Quantity)
    {
        m_GemCount -= a_Quantity;
        UpdateResourceUI();
        if (m_GemsChangedEvent != null)
        {
            m_GemsChangedEvent(m_GemCount);
        }
    }

    public void AddUnit(Transform a_Transform, IMoveable a_Moveable)
    {
        // Dictionary.Add throws ArgumentException if the Transform is already registered.
        m_UnitList.Add(a_Transform, a_Moveable);
    }

    public void RemoveUnit(Transform a_Transform)
    {
        m_UnitList.Remove(a_Transform);
    }

    /// <summary>
    /// There is no duplicate check, and the event reports the new count.
    /// </summary>
    public void AddWarrior(CombatAI a_Warrior)
    {
        m_WarriorList.Add(a_Warrior);
        if (m_NumWarriorsChangedEvent != null)
        {
            m_NumWarriorsChangedEvent(m_WarriorList.Count);
        }
    }

    public void RemoveWarrior(CombatAI a_Warrior)
    {
        // A null warrior is ignored. The spawner is told about the change only for players that
        // are not AI-controlled.
        if (a_Warrior != null)
        {
            m_WarriorList.Remove(a_Warrior);
            if (m_NumWarriorsChangedEvent != null)
            {
                m_NumWarriorsChangedEvent(m_WarriorList.Count);
            }
            if (a_Warrior.MySpawner != null && !m_isAIController)
            {
                a_Warrior.MySpawner.OnUnitCountChanged();
            }
        }
    }

    public void AddBuff(BaseBuffNode a_Buff)
    {
        // During a Campaign_Lizard02 campaign, buffs added for player ID 1 while HexEvent is false
        // also report to that campaign's OnTowerEffected.
        if (CampaignQuest.CampaignActive && m_PlayerID == 1 && MonoBehaviourSingleton<CampaignQuest>.Instance is Campaign_Lizard02 && !(MonoBehaviourSingleton<CampaignQuest>.Instance as Campaign_Lizard02).HexEvent)
        {
            a_Buff.m_TowerEffectedEvent += (MonoBehaviourSingleton<CampaignQuest>.Instance as Campaign_Lizard02).OnTowerEffected;
        }
        m_BuffNodes.Add(a_Buff);
    }

    /// <summary>
    /// The score changes only while the game has not ended and m_ScoreChangedEvent has a
    /// subscriber. Otherwise the points are dropped.
    /// </summary>
    public void AddPoints(int a_Point)
    {
        if (GameManager.Instance.m_CurrentState != GameManager.GameState.Ended && m_ScoreChangedEvent != null)
        {
            m_CurrentScore += a_Point;
            m_ScoreChangedEvent(m_CurrentScore);
        }
    }

    public void RemoveBuffNode(BaseBuffNode a_Buff)
    {
        if (m_BuffNodes.Contains(a_Buff))
        {
            m_BuffNodes.Remove(a_Buff);
        }
    }

    void UpdateResourceUI()
    {
        PlayerFrameManager.m_Instance.ActivateResources(m_PlayerName, m_GoldCount, m_GemCount);
    }

    /// <summary>
    /// Counts the warriors whose MySpawner is this spawner, compared by reference, and returns zero
    /// when there are none.
    /// </summary>
    public int NumSpawnerUnitsRemaining(Spawner a_Spawner)
    {
        int _Count = 0;
        for (int u = 0; u < m_WarriorList.Count; u++)
        {
            if (m_WarriorList[u].MySpawner == a_Spawner)
            {
                _Count++;            
            }
        }
        return _Count;
    }
}

/// <summary>
/// Carries a player's setup data into Player.Initialize and back out of GetPlayerModel. The
/// constructor leaves m_Avatar unset, so it stays null unless assigned afterwards.
/// </summary>
public class PlayerModel
{
    public string m_PlayerID;
    public string m_PlayerName;
    public string m_PlayerNameFull;
    public bool m_LocalPlayer;
    public bool m_isAIControlled;
    public int m_PlayerColor;
    public List<Controller> m_PlayerControls;
    public Texture m_Avatar;

    public CommanderData m_CommanderData;

    public PlayerModel(string a_PlayerID, string a_Playername, string a_PlayerNameFull, bool a_LocalPlayer, bool a_isAIControlled, int a_PlayerColor, List<Controller> a_PlayerControls, CommanderData a_CommanderData)
    {
        m_PlayerID = a_PlayerID;
        m_PlayerName = a_Playername;
        m_PlayerNameFull = a_PlayerNameFull;
        m_LocalPlayer = a_LocalPlayer;
        m_isAIControlled = a_isAIControlled;
        m_PlayerColor = a_PlayerColor;
        m_PlayerControls = a_PlayerControls;
        m_CommanderData = a_CommanderData;
    }
}
