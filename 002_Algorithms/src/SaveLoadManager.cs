/*
 * Saves the running match to one fixed file as an untagged binary stream and rebuilds it from that
 * file in two steps. SaveGameState writes the sections in a fixed order: version, level name,
 * GameManager state, campaign data, pending destructions, towers, units, projectiles, disabled
 * spawners, flyers and buffs, with each list preceded by its count. LoadGameState clears the game
 * and reads the sections back in that same order into private staging arrays, because nothing in
 * the stream marks where a section starts. It then starts the game with rebuilt player models.
 * LoadGameStateFinal must be called after that; it runs a coroutine that turns the staging arrays
 * into objects over several frames. The static m_LoadingGame flag stays true from the start of
 * LoadGameState until the end of that coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SaveLoadManager : MonoBehaviourSingletonPersistent<SaveLoadManager>

{
    /// <summary>
    /// Written as the first int of every save; LoadGameState reads it back into a local before any
    /// other field.
    /// </summary>
    private const int SAVE_VERSION = 1;
    
    /// <summary>
    /// Prefab tables set in the inspector. The load coroutine scans each table in order for the
    /// entry whose type equals the saved type; a saved record with no matching prefab is not
    /// rebuilt, and only a missing tower type is logged.
    /// </summary>
    [SerializeField]
    TowerNode_Building[] m_TowerList;
    [SerializeField]
    Projectile[] m_ProjectileList;
    [SerializeField]
    UnitAI[] m_UnitList;
    [SerializeField]
    BaseBuffNode[] m_BuffList;
    [SerializeField]
    FlyerBehaviour[] m_Flyers;
    
    /// <summary>
    /// Staging data is filled by LoadGameState and read by LoadGameSlow, so it must survive on this
    /// persistent object between the two calls.
    /// </summary>
    CampaignQuestSaveData _Campaign;
    PlayerSaveData[] _Players;
    CameraSaveData[] _Cameras;

    ThingsToBeDestroyedData[] _ThingsToBeDestroyed;

    TowerSaveData[] _TowerData;
    UnitSaveData[] _UnitData;
    ProjectileSaveData[] _ProjectileData;

    GameStateSaveData _GameState;
    TriggerSaveData[] _Triggers;
    EventSaveData[] _Events;

    SpawnerSaveData[] _Spawners;
    FlyerData[] _Flyers;
    BuffData[] _Buffs;

    /// <summary>
    /// Static so other code can test it. It is set before the file is parsed and cleared only after
    /// the last frame of LoadGameSlow, so it stays true while the game is started in between.
    /// </summary>
    public static bool m_LoadingGame = false;
    public static string SaveFilePath
    {
        get
        {
            // Folder only; both saving and loading append the same file name to it, so each save
            // replaces the previous one.
            return JALVIBEXApplication.persistentDataPath + "/SaveFiles/";
        }
    }

    public void Update()
    {
    }

    #region Saving

    /// <summary>
    /// Every list is written as a count followed by that many records, because the loader sizes its
    /// arrays from the count and reads exactly that many records.
    /// </summary>
    public void SaveGameState()
    {
        UnitySerializer jSerializer = new UnitySerializer();

        // write the version
        jSerializer.Serialize(SAVE_VERSION);
        // Kept so the loader can pass it to StartGame and reopen the same level.
        jSerializer.Serialize(JALVIBEXApplication.loadedLevelName);

        // The loader expects these three calls to write, in order, the ID index, game mode,
        // mission name and turn-based flag, then a player count with per-player records, then a
        // camera count with camera records.
        GameManager.Instance.SaveGameState(jSerializer);
        GameManager.Instance.SavePlayerState(jSerializer);
        GameManager.Instance.SaveCameraSettings(jSerializer);

        // The flag is always written, but the quest block only when it is true; the loader reads
        // the flag first to know whether the block follows.
        jSerializer.Serialize(CampaignQuest.CampaignActive);

        if (CampaignQuest.CampaignActive)
        {
            MonoBehaviourSingleton<CampaignQuest>.Instance.SerializeQuest(jSerializer);
        }

        // The first pass only counts, because the count has to be in the stream ahead of the
        // records.
        int thingsToBeDestroyed = 0;

        // Get the list of towers which are beeing destroyed right now
        for (int i = 0; i < TowerNode_Building.m_ThingsBeingDestroyed.Count; i++)
        {
            if (TowerNode_Building.m_ThingsBeingDestroyed[i].CanSerialize())
            {
                thingsToBeDestroyed++;
            }
        }

        // The loader reads exactly this count of records, so only the entries counted are written.
        jSerializer.Serialize(thingsToBeDestroyed);

        for (int i = 0; i < TowerNode_Building.m_ThingsBeingDestroyed.Count; i++)
        {
            if (TowerNode_Building.m_ThingsBeingDestroyed[i].CanSerialize())
            {
                TowerNode_Building.m_ThingsBeingDestroyed[i].Serialize(jSerializer);
            }
        }       

        // Serialize all towers
        jSerializer.Serialize(GameManager.Instance.m_TowerList.Count);

        // Each tower record is read back as position, rotation, health, cooldown, child IDs, tower
        // ID, player, type and an optional flinger block.
        for (int i = 0; i < GameManager.Instance.m_TowerList.Count; i++)
        {
            GameManager.Instance.m_TowerList[i].SerializeTower(jSerializer);
        }

        // Serialize the number of units
        jSerializer.Serialize(GameManager.Instance.m_UnitList.Count);

        // Iterate through each unit
        for (int i = 0; i < GameManager.Instance.m_UnitList.Count; i++)
        {
            GameManager.Instance.m_UnitList[i].SerializeUnit(jSerializer);
        }

        jSerializer.Serialize(GameManager.Instance.m_Projectiles.Count);

        for (int i = 0; i < GameManager.Instance.m_Projectiles.Count; i++)
        {
            GameManager.Instance.m_Projectiles[i].SerializeProjectile(jSerializer);
        }

        //loop through towers and find spawners that are turned off
        List<Spawner> activeSpawners = new List<Spawner>();
        // Despite its name, activeSpawners collects only spawners whose m_SpawnerDisabled is set;
        // towers without a UnitSpawner are skipped. On load, each of these spawners is put back to
        // sleep.
        for (int j = 0; j < GameManager.Instance.m_TowerList.Count; j++)
        {
            if(GameManager.Instance.m_TowerList[j].UnitSpawner != null && GameManager.Instance.m_TowerList[j].UnitSpawner.m_SpawnerDisabled)
                activeSpawners.Add(GameManager.Instance.m_TowerList[j].UnitSpawner);
        }

        jSerializer.Serialize(activeSpawners.Count);
        for (int i = 0; i < activeSpawners.Count; i++)
            activeSpawners[i].SerializeSpawner(jSerializer);

        jSerializer.Serialize(GameManager.Instance.m_FlyingList.Count);

        for (int i = 0; i < GameManager.Instance.m_FlyingList.Count; i++)
        {
            GameManager.Instance.m_FlyingList[i].Serialize(jSerializer);
        }

        jSerializer.Serialize(GameManager.Instance.m_BuffNodes.Count);

        for (int i = 0; i < GameManager.Instance.m_BuffNodes.Count; i++)
        {
            GameManager.Instance.m_BuffNodes[i].SerializeBuff(jSerializer);
        }

        // The whole buffer is written in one call once every section is in it.
        LocalStorage.SaveBytes(SaveFilePath + "Test.sav", jSerializer.ByteArray, false);
    }

    #endregion
    #region Loading

    /// <summary>
    /// Only parses and stages data and starts the game; towers, units and the other scene objects
    /// are recreated afterwards by LoadGameStateFinal.
    /// </summary>
    public void LoadGameState()
    {
        // ClearGame
        GameManager.Instance.ClearGame();
        // The clear runs before the file is read, so the game is cleared even if reading fails.
        UnitySerializer jSerializer = new UnitySerializer(LocalStorage.ReadBytes(SaveFilePath + "Test.sav", false));

        m_LoadingGame = true;

        int saveVersion = jSerializer.DeserializeInt();
        string levelName = jSerializer.DeserializeString();

        _GameState.m_IDIndex = jSerializer.DeserializeInt();
        _GameState.m_Gamemode = (GameConditions.GameModeType)jSerializer.DeserializeInt();
        _GameState.m_MissionName = jSerializer.DeserializeString();
        _GameState.m_TurnBased = jSerializer.DeserializeBool();

        int players = jSerializer.DeserializeInt();

        _Players = new PlayerSaveData[players];

        for (int i = 0; i < players; i++)
        {
            _Players[i].m_PlayerID = jSerializer.DeserializeString();
            _Players[i].m_PlayerName = jSerializer.DeserializeString();
            _Players[i].m_AIPlayer = jSerializer.DeserializeBool();
            _Players[i].m_Colour = jSerializer.DeserializeInt();
            _Players[i].m_Race = (Race.RaceType)jSerializer.DeserializeInt();

            // Controller IDs are in the stream only in split-screen mode, so the game mode read
            // just above decides whether these ints are consumed.
            if (_GameState.m_Gamemode == GameConditions.GameModeType.Local_Splitscreen)
            {
                int controllerCount = jSerializer.DeserializeInt();
                _Players[i].m_ControlerIDs = new int[controllerCount];
                for (int j = 0; j < controllerCount; j++)
                {
                    _Players[i].m_ControlerIDs[j] = jSerializer.DeserializeInt();
                }
            }
        }

        // Deserialize cameras here
        players = jSerializer.DeserializeInt();
        // The camera count is read on its own and not taken from the player count. LoadGameSlow
        // indexes this array by screen index, so there must be at least one camera record per
        // screen.
        _Cameras = new CameraSaveData[players];

        for (int i = 0; i < players; i++)
        {
            _Cameras[i].m_XPos = jSerializer.DeserializeFloat();
            _Cameras[i].m_ZPos = jSerializer.DeserializeFloat();
            _Cameras[i].m_Zoom = jSerializer.DeserializeFloat();
            _Cameras[i].m_Rotation = jSerializer.DeserializeFloat();
            _Cameras[i].m_CameraID = jSerializer.DeserializeInt();
        }

        // Is the game a campaign
        bool campaignMission = jSerializer.DeserializeBool();
        // Cleared on each load: the manager, and so its last campaign record, lives on across loads.
        _Campaign = new CampaignQuestSaveData();

        // When this is false, _Triggers and _Events are not touched; LoadGameSlow reads them only
        // when m_CampaignActive is set.
        if (campaignMission)
        {
            _Campaign.m_CampaignActive = campaignMission;
            
            // Does the campaign have a main tower
            if (jSerializer.DeserializeBool())
            {
                // Deserialize the tower...
                _Campaign.m_MainTowerID = jSerializer.DeserializeString();
            }

            // Load all happened triggers in world space
            int triggers = jSerializer.DeserializeInt();
            _Triggers = new TriggerSaveData[triggers];

            for (int i = 0; i < triggers; i++)
            {
                _Triggers[i].m_Type = (EventTriggerBase.TriggerType)jSerializer.DeserializeInt();
                _Triggers[i].m_TriggerID = jSerializer.DeserializeInt();
                _Triggers[i].m_Triggered = jSerializer.DeserializeBool();

                // Only ONTARGETDESTROYED carries an extra list, read as pairs of player ID then
                // tower ID; other trigger types read nothing more and leave m_Towers and
                // m_PlayerIDs unset.
                switch (_Triggers[i].m_Type)
                {
                    case EventTriggerBase.TriggerType.ONTARGETDESTROYED:
                        {
                            // Retrieve count of owners/towers
                            int targetDestroyedCount = jSerializer.DeserializeInt();
                            _Triggers[i].m_Towers = new string[targetDestroyedCount];
                            _Triggers[i].m_PlayerIDs = new int[targetDestroyedCount];

                            for (int j = 0; j < targetDestroyedCount; j++)
                            {
                                _Triggers[i].m_PlayerIDs[j] = jSerializer.DeserializeInt();
                                _Triggers[i].m_Towers[j] = jSerializer.DeserializeString();
                            }
                        }
                        break;
                }
            }

            // Load all happened environment events
            triggers = triggers = jSerializer.DeserializeInt();
            // The same variable is reused here to hold the event count.
            _Events = new EventSaveData[triggers];

            for (int i = 0; i < triggers; i++)
            {
                _Events[i].m_Type = (CampaignCustomEvent.EventType)jSerializer.DeserializeInt();
                _Events[i].m_EventID = jSerializer.DeserializeInt();

                int count = 0;

                // These three event types carry a list of player and tower ID pairs; any other
                // type has no payload.
                switch (_Events[i].m_Type)
                {
                    case CampaignCustomEvent.EventType.WAKESPAWNER:
                    case CampaignCustomEvent.EventType.WAKEAITOWER:
                    case CampaignCustomEvent.EventType.FIREPROJECTILE:
                        {
                            // Retrieve count of owners/towers
                            count = jSerializer.DeserializeInt();
                            _Events[i].m_Towers = new string[count];
                            _Events[i].m_PlayerIDs = new int[count];

                            for (int j = 0; j < count; j++)
                            {
                                _Events[i].m_PlayerIDs[j] = jSerializer.DeserializeInt();
                                _Events[i].m_Towers[j] = jSerializer.DeserializeString();
                            }
                        }
                        break;
                }
            }
        }

        // Load destroyed objects 
        int destroyedItems = jSerializer.DeserializeInt();

        // Each record is read as next tower ID, player ID, destroy-attached flag and an X,Y
        // position; LoadGameSlow places that Y on the world Z axis.
        _ThingsToBeDestroyed = new ThingsToBeDestroyedData[destroyedItems];

        for (int i = 0; i < _ThingsToBeDestroyed.Length; i++)
        {            
            _ThingsToBeDestroyed[i].m_NextTowerID = jSerializer.DeserializeString();
            _ThingsToBeDestroyed[i].m_PlayerID = jSerializer.DeserializeInt();
            _ThingsToBeDestroyed[i].m_DestroyAttachedTower = jSerializer.DeserializeBool();            
            _ThingsToBeDestroyed[i].m_PosX = jSerializer.DeserializeFloat();
            _ThingsToBeDestroyed[i].m_PosY = jSerializer.DeserializeFloat();      
        }

        // Deserialize towers here
        int towers = jSerializer.DeserializeInt();

        _TowerData = new TowerSaveData[towers];

        for (int i = 0; i < towers; i++)
        {
            // Read all towers in to our temp array, so we can rebuild them once all loaded in
            _TowerData[i].m_XPos = jSerializer.DeserializeFloat();
            _TowerData[i].m_YPos = jSerializer.DeserializeFloat();
            _TowerData[i].m_YRot = jSerializer.DeserializeFloat();            
            _TowerData[i].m_Health = jSerializer.DeserializeFloat();
            _TowerData[i].m_Cooldown = jSerializer.DeserializeFloat();

            // Children are kept as ID strings, because they can only be resolved to tower objects
            // once every tower has been rebuilt.
            int childrenTowers = jSerializer.DeserializeInt();
            _TowerData[i].m_ChildTowers = new string[childrenTowers];

            for (int j = 0; j < childrenTowers; j++)
            {
                // Read all children towers
                _TowerData[i].m_ChildTowers[j] = jSerializer.DeserializeString();
            }
            
            _TowerData[i].m_TowerID = jSerializer.DeserializeString();
            _TowerData[i].m_PlayerID = jSerializer.DeserializeInt();
            _TowerData[i].m_Type = (TowerType)jSerializer.DeserializeInt();

            // Handle AI Flinger:
            if (jSerializer.DeserializeBool())
            {
                childrenTowers = jSerializer.DeserializeInt();
                _TowerData[i].m_AIShotsActive = new bool[childrenTowers];

                for (int j = 0; j < childrenTowers; j++)
                {
                    _TowerData[i].m_AIShotsActive[j] = jSerializer.DeserializeBool();
                }
            }
        }

        // Load unit count 
        int units = jSerializer.DeserializeInt();

        _UnitData = new UnitSaveData[units];

        for (int i = 0; i < _UnitData.Length; i++)
        {
            // Read all units in to our temp array, so we can rebuild them once all loaded in
            _UnitData[i].m_XPos = jSerializer.DeserializeFloat();
            _UnitData[i].m_ZPos = jSerializer.DeserializeFloat();
            _UnitData[i].m_Health = jSerializer.DeserializeFloat();
            _UnitData[i].m_PlayerID = jSerializer.DeserializeInt();
            // The owning tower's ID, which LoadGameSlow copies onto the unit's TowerNode_Building
            // component.
            _UnitData[i].m_TowerID = jSerializer.DeserializeString();
            _UnitData[i].m_Type = (UnitType)jSerializer.DeserializeInt();
        }

        // Load the projectile count 
        int projectiles = jSerializer.DeserializeInt();

        // Projectile records hold origin, direction, velocity, owner, shot and creator IDs, flight
        // time and type, all passed on to LoadProjectileSettings later.
        _ProjectileData = new ProjectileSaveData[projectiles];
        for (int i = 0; i < _ProjectileData.Length; i++)
        {
            _ProjectileData[i].m_XOrig = jSerializer.DeserializeFloat();
            _ProjectileData[i].m_YOrig = jSerializer.DeserializeFloat();
            _ProjectileData[i].m_ZOrig = jSerializer.DeserializeFloat();
            _ProjectileData[i].m_ShotDirection = jSerializer.DeserializeFloat();
            _ProjectileData[i].m_XVel = jSerializer.DeserializeFloat();
            _ProjectileData[i].m_YVel = jSerializer.DeserializeFloat();
            _ProjectileData[i].m_PlayerID = jSerializer.DeserializeInt();
            _ProjectileData[i].m_ShotID = jSerializer.DeserializeString();
            _ProjectileData[i].m_FlightTime = jSerializer.DeserializeFloat();
            _ProjectileData[i].m_CreatorID = jSerializer.DeserializeString();
            _ProjectileData[i].m_Type = (ProjectileIdentifier)jSerializer.DeserializeInt();
        }

        //load spawners
        int spawners = jSerializer.DeserializeInt();
        // Each spawner is identified only by tower ID and owning player, the pair that
        // LoadGameSlow uses to find it again in m_TowerReferences.
        _Spawners = new SpawnerSaveData[spawners];
        for (int i = 0; i < spawners; i++)
        {
            _Spawners[i].m_TowerID = jSerializer.DeserializeString();
            _Spawners[i].m_PlayerID = jSerializer.DeserializeInt();
        }

        //load flyers
        int flyers = jSerializer.DeserializeInt();
        _Flyers = new FlyerData[flyers];

        for (int i = 0; i < _Flyers.Length; i++)
        {
            // Read all flyers in to our temp array, so we can rebuild them once all loaded in
            _Flyers[i].m_PosX = jSerializer.DeserializeFloat();
            _Flyers[i].m_PosY = jSerializer.DeserializeFloat();            
            _Flyers[i].m_Angle = jSerializer.DeserializeFloat();
            _Flyers[i].m_FlightTime = jSerializer.DeserializeFloat();
            _Flyers[i].m_PlayerID = jSerializer.DeserializeInt();
            _Flyers[i].m_TowerID = jSerializer.DeserializeString();
            _Flyers[i].m_Type = (FlyerType)jSerializer.DeserializeInt();

        }

        // Load cooldown zones/buffs here
        int buffs = jSerializer.DeserializeInt();

        // Each buff keeps its position, type, both timers, owning player and owner ID, all passed
        // on to LoadBuff later.
        _Buffs = new BuffData[buffs];

        for (int i = 0; i < _Buffs.Length; i++)
        {
            _Buffs[i].m_PosX = jSerializer.DeserializeFloat();
            _Buffs[i].m_PosY = jSerializer.DeserializeFloat();
            _Buffs[i].m_Type = (BuffType)jSerializer.DeserializeInt();
            _Buffs[i].m_DurationTimer = jSerializer.DeserializeFloat();
            _Buffs[i].m_Timer = jSerializer.DeserializeFloat();
            _Buffs[i].m_PlayerID = jSerializer.DeserializeInt();
            _Buffs[i].m_OwnerID = jSerializer.DeserializeString();
        }

        // The rules are set before StartGame and before LoadGameSlow, which reads m_TurnBased when
        // it restores tower cooldowns.
        GameManager.Instance.m_GameRules.m_TurnBased = _GameState.m_TurnBased;
        GameManager.Instance.m_GameRules.m_GameMode = _GameState.m_Gamemode;
        // Start game from load
        List<PlayerModel> playerModels = new List<PlayerModel>();
        for (int i = 0; i < _Players.Length; i++)
        {
            List<Controller> controllers = new List<Controller>();
            // In split-screen each player gets back the controllers saved for it (owner index 0 is the
            // keyboard and mouse, 1-8 the joysticks); other local players share all joysticks plus
            // the keyboard and mouse, as the local match setup hands them.
            if (_GameState.m_Gamemode == GameConditions.GameModeType.Local_Splitscreen)
            {
                // Saved ID 0 maps to the keyboard and mouse controller; any other ID is passed to
                // GetXboxController.
                for (int j = 0; j < _Players[i].m_ControlerIDs.Length; j++)
                {
                    controllers.Add(_Players[i].m_ControlerIDs[j] == 0 ? (Controller)MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetKeyboardMouseController() : MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetXboxController(_Players[i].m_ControlerIDs[j]));
                }
            }
            else
            {
                Controller[] joysticks = MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAllJoystickControllers();
                for (int j = 0; j < joysticks.Length; j++)
                {
                    controllers.Add(joysticks[j]);
                }

                controllers.Add(MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetKeyboardMouseController());
            }

            // A player counts as human exactly when not AI. Race Human gets the HUMAN_KNIGHT base
            // commander, and every other race gets LIZARD_KNIGHT.
            playerModels.Add(new PlayerModel(_Players[i].m_PlayerID, _Players[i].m_PlayerName, string.Empty, !_Players[i].m_AIPlayer, _Players[i].m_AIPlayer, _Players[i].m_Colour, controllers, _Players[i].m_Race == Race.RaceType.Human ? CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.HUMAN_KNIGHT) : CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.LIZARD_KNIGHT)));
        }
		// m_LoadingGame is still true when the game starts; objects from the save appear only once
		// LoadGameStateFinal runs.
		GameManager.Instance.StartGame(levelName, _GameState.m_MissionName, playerModels, null, true);

		Debug.LogError("Done");
    }

    /// <summary>
    /// Needs the staging arrays filled by LoadGameState. The coroutine runs on this persistent
    /// object.
    /// </summary>
    public void LoadGameStateFinal()
    {
        StartCoroutine(LoadGameSlow());
    }
    /// <summary>
    /// The rebuild is spread over several frames in this order: cameras, towers, tower links,
    /// spawners and pending destructions, a one-second wait, units and flyers, unit initialisation,
    /// projectiles, buffs, then GameManager and campaign state. Later steps look up towers by saved
    /// ID, so towers must come first.
    /// </summary>
    IEnumerator LoadGameSlow()
    {
        for (int i = 0; i < ScreenManager.m_Instance.m_Screens.Count; i++)
        {
            // Record i is applied to the screen named by its m_CameraID. For example, with two
            // screens a record whose ID is 1 goes to screen 1 whatever its position in the array.
            // Height is always 0.
            ScreenManager.m_Instance.m_Screens[_Cameras[i].m_CameraID].m_LocalCamera.LoadSettings(new Vector3(_Cameras[i].m_XPos, 0, _Cameras[i].m_ZPos), _Cameras[i].m_Zoom, _Cameras[i].m_Rotation);
        }
        // Parallel to _TowerData: slot i holds the tower built from record i, or stays null if no
        // prefab matched.
        TowerNode_Building[] _Towers = new TowerNode_Building[_TowerData.Length];

        // Rebuild towers by searching for the right prefab in the list
        bool _built;

        for (int i = 0; i < _TowerData.Length; i++)
        {
            _built = false;

            for (int x = 0; x < m_TowerList.Length; x++)
            {
                // The first prefab whose m_eTechType equals the saved type is used, and the break
                // stops the search there.
                if (_TowerData[i].m_Type == m_TowerList[x].m_eTechType)
                {
                    // Create the tower
                    TowerNode_Building _NewTower = (TowerNode_Building)GameObject.Instantiate(m_TowerList[x]);
                    // The saved Y is placed on the world Z axis; towers sit at height 0.
                    _NewTower.transform.position = new Vector3(_TowerData[i].m_XPos, 0, _TowerData[i].m_YPos);
                    _NewTower.transform.eulerAngles = new Vector3(0, _TowerData[i].m_YRot, 0);
                    _NewTower.m_HitPoints.m_CurrentHP = _TowerData[i].m_Health;
                    // The saved cooldown is the stored stun, which in turn-based rules already holds
                    // the extra turn that AddStun adds.
                    _NewTower.AddStun(_TowerData[i].m_Cooldown - (GameManager.Instance.m_GameRules.m_TurnBased ? 1f : 0f));
                    _NewTower.m_HitPoints.PlayerID = _TowerData[i].m_PlayerID;
                    // The owner is set both on the hit points and on m_PlayerToAssignTo.
                    _NewTower.m_PlayerToAssignTo = _TowerData[i].m_PlayerID;

                    // The saved ID is passed along, and the later lookups in m_TowerReferences use
                    // those same saved IDs.
                    GameManager.Instance.RegisterNewTower(_NewTower, _TowerData[i].m_TowerID);

                    _Towers[i] = _NewTower;
                    _built = true;
                    break;
                }
            }

            if (!_built)
            {
                Debug.LogError("Failed to load tower of type [" + _TowerData[i].m_Type + "]");
            }
        }
        // Waits one frame between creating the towers and linking them.
        yield return null;

        // Now that all towers exist again we can create all tower-node references
        for (int i = 0; i < _Towers.Length; i++)
        {

            if (_Towers[i] != null)
            {
                _Towers[i].m_LinkedChildrenTowers = new TowerNode_Building[_TowerData[i].m_ChildTowers.Length];

                for (int x = 0; x < _TowerData[i].m_ChildTowers.Length; x++)
                {
                    // m_TowerReferences is indexed by player ID minus one, so player 1 uses slot
                    // 0. Children are looked up in the parent's player slot, and a child that is
                    // not found leaves a null entry in m_LinkedChildrenTowers.
                    if (GameManager.Instance.m_TowerReferences[_Towers[i].m_HitPoints.PlayerID - 1].ContainsKey(_TowerData[i].m_ChildTowers[x]))
                    {
                        _Towers[i].m_LinkedChildrenTowers[x] = GameManager.Instance.m_TowerReferences[_Towers[i].m_HitPoints.PlayerID - 1][_TowerData[i].m_ChildTowers[x]];
                    }
                }

                    // Once per tower, linked or not.
                    if (_Towers[i].m_TowerNodeFlinger != null && _Towers[i].m_TowerNodeFlinger.m_AIShots.Count > 0)
                    {
                        // j indexes both the saved flags and the flinger's m_AIShots list in the
                        // same order.
                        for (int j = 0; j < _TowerData[i].m_AIShotsActive.Length; j++)
                        {
                            _Towers[i].m_TowerNodeFlinger.m_AIShots[j].Active = _TowerData[i].m_AIShotsActive[j];
                        }
                    }

                // Called for each built tower only after its links and shot flags are set.
                _Towers[i].WaitForPrePlacement();
            }
        }

        // Sleep spawners
        for (int j = 0; j < _Spawners.Length; j++)
        {
            // Unlike the child lookup, this one does not check ContainsKey, so the tower of every
            // saved spawner must have been rebuilt under the same player and ID.
            GameManager.Instance.m_TowerReferences[_Spawners[j].m_PlayerID - 1][_Spawners[j].m_TowerID].UnitSpawner.SleepSpawner();

        }

        for (int i = 0; i < _ThingsToBeDestroyed.Length; i++)
        {
            // Runs after all towers exist, because it looks up the saved next tower by player and
            // ID. The stored Y again becomes Z.
            GameManager.Instance.m_TowerReferences[_ThingsToBeDestroyed[i].m_PlayerID - 1][_ThingsToBeDestroyed[i].m_NextTowerID].SetupForDestruction(new Vector3(_ThingsToBeDestroyed[i].m_PosX, 0, _ThingsToBeDestroyed[i].m_PosY), _ThingsToBeDestroyed[i].m_DestroyAttachedTower);
        }

        // WaitForSeconds counts scaled game time, so a paused time scale delays the units.
        yield return new WaitForSeconds(1);

        // Rebuild units
        UnitAI[] _SpawnedUnits = new UnitAI[_UnitData.Length];

        for (int i = 0; i < _UnitData.Length; i++)
        {
            for (int x = 0; x < m_UnitList.Length; x++)
            {
                // The search does not break: every matching prefab is instantiated, and
                // _SpawnedUnits[i] keeps the last one.
                if (_UnitData[i].m_Type == m_UnitList[x].m_UnitType)
                {
                    UnitAI _NewUnit = (UnitAI)GameObject.Instantiate(m_UnitList[x]);
                                        
                    _NewUnit.m_PlayerID = _UnitData[i].m_PlayerID;
                    _NewUnit.GetComponent<Hitpoints>().m_CurrentHP = _UnitData[i].m_Health;
                    _NewUnit.GetComponent<Hitpoints>().PlayerID = _UnitData[i].m_PlayerID;
                    // Unit prefabs carry a TowerNode_Building component, and the saved owning
                    // tower ID goes there.
                    _NewUnit.GetComponent<TowerNode_Building>().m_TowerID = _UnitData[i].m_TowerID;
                    _NewUnit.transform.position = new Vector3(_UnitData[i].m_XPos, 0, _UnitData[i].m_ZPos);

                    _SpawnedUnits[i] = _NewUnit;
                }
            }            
        }

        for (int i = 0; i < _Flyers.Length; i++)
        {
            for (int x = 0; x < m_Flyers.Length; x++)
            {
                if (_Flyers[i].m_Type == m_Flyers[x].Type)
                {
                    FlyerBehaviour _NewFlyer = (FlyerBehaviour)GameObject.Instantiate(m_Flyers[x]);
                    // Set before LoadFlyer, which then places the flyer at the saved position,
                    // angle and flight time.
                    _NewFlyer.m_SpecialLaunch = true;
                    _NewFlyer.LoadFlyer(new Vector3(_Flyers[i].m_PosX, 0, _Flyers[i].m_PosY), _Flyers[i].m_Angle,
                                        _Flyers[i].m_FlightTime, _Flyers[i].m_PlayerID, _Flyers[i].m_TowerID);
                }
            }
        }

        yield return null;

        // Rebuild all units
        for (int i = 0; i < _SpawnedUnits.Length; i++)
        {
            if (_SpawnedUnits[i] != null)
            {
                // Initialize(false) runs one frame after the units are instantiated; slots with no
                // matching prefab are null and are skipped.
                _SpawnedUnits[i].Initialize(false);
            }            
        }

        yield return null;
        // Rebuild projectiles
        for (int i = 0; i < _ProjectileData.Length; i++)
        {
            for (int x = 0; x < m_ProjectileList.Length; x++)
            {         
                // The first matching projectile prefab is used. It is configured from the saved
                // state before FireShot, so the shot resumes with its saved flight time.
                if (_ProjectileData[i].m_Type == m_ProjectileList[x].m_ProjectileIdentity)
                {
                    Projectile _NewProj = (Projectile)GameObject.Instantiate(m_ProjectileList[x]);
                    _NewProj.LoadProjectileSettings(new Vector3(_ProjectileData[i].m_XOrig, _ProjectileData[i].m_YOrig, _ProjectileData[i].m_ZOrig), _ProjectileData[i].m_ShotDirection, _ProjectileData[i].m_XVel, _ProjectileData[i].m_YVel, _ProjectileData[i].m_PlayerID, _ProjectileData[i].m_CreatorID, _ProjectileData[i].m_ShotID, _ProjectileData[i].m_FlightTime);
                    _NewProj.FireShot();
                    break;
                }
            }
        }

        yield return null;
        // Rebuild buffs
        for (int i = 0; i < _Buffs.Length; i++)
        {
            for (int x = 0; x < m_BuffList.Length; x++)
            {
                // The search does not break here either, so every buff prefab with a matching
                // BuffType is created.
                if (_Buffs[i].m_Type == m_BuffList[x].BuffType)
                {
                    BaseBuffNode _NewBuff = (BaseBuffNode)GameObject.Instantiate(m_BuffList[x]);
                    _NewBuff.LoadBuff(new Vector3(_Buffs[i].m_PosX, 0, _Buffs[i].m_PosY), _Buffs[i].m_DurationTimer, _Buffs[i].m_Timer, _Buffs[i].m_PlayerID, _Buffs[i].m_OwnerID);
                }
            }
        }

        // Runs only after every object has been recreated, and receives the saved ID index.
        GameManager.Instance.LoadGameState(_GameState.m_IDIndex);

        // Load campaign information
        if (_Campaign.m_CampaignActive)
        {
            // Quest state is restored before triggers and events, each of which is replayed by its
            // saved ID.
            MonoBehaviourSingleton<CampaignQuest>.Instance.LoadQuestState(_Campaign.m_MainTowerID);

            for (int i = 0; i < _Triggers.Length; i++)
            {
                MonoBehaviourSingleton<CampaignQuest>.Instance.LoadTrigger(_Triggers[i].m_TriggerID, _Triggers[i].m_Triggered, _Triggers[i].m_PlayerIDs, _Triggers[i].m_Towers);
            }

            for (int i = 0; i < _Events.Length; i++)
            {
                MonoBehaviourSingleton<CampaignQuest>.Instance.LoadEvents(_Events[i].m_EventID, _Events[i].m_PlayerIDs, _Events[i].m_Towers);
            }
        }

        yield return null;
        // Cleared one frame after the last restore step, ending the load started in LoadGameState.
        m_LoadingGame = false;
	}

	#endregion
}
