/*
 * Turns decoded gameplay network events into request objects for shots, damage, tower destruction,
 * anti-air shoot-downs and unit spawns, and applies each one to the game at its scheduled frame.
 * Every IRequestExecutor constructor takes 100 off a frame number above 100. ProcessRequest then
 * either runs the action at once, when the frame is current or already past, or parks the request
 * in FrameManager.FrameCallbackList under its frame, when that frame is up to 50 frames ahead.
 * ExecuteRequest looks up its target in GameManager, either the player controller by user code or
 * m_TowerReferences by player and tower ID, and skips the action when the target is absent.
 * TranslationGameplay builds these objects and decides when ProcessRequest is first called.
 */
using UnityEngine;

/// <summary>
/// Fires a projectile from a tower using a direction, a force and a random seed, scheduled on a
/// wrapped frame number.
/// </summary>
public class FireShotRequest : IRequestExecutor
{
    public string m_UserCode;
    public string m_TowerID;
    public int m_ProjectileID;
    public float m_Direction;
    public float m_Force;
    public int m_CollisionPoint;
    public string m_TrackedID;
    public int m_Frame;
    public int m_RandSeed;

    /// <summary>
    /// mFrame and mSeed default to 0. A frame above 100 is reduced by 100, so 130 is stored as 30
    /// while 100 stays 100. Every other argument is stored as given.
    /// </summary>
    public FireShotRequest(string mUserCode, string mTowerId, int mProjectileId, float mDirection, float mForce, int mCollisionPoint, string mTrackedId, int mFrame = 0, int mSeed = 0)
    {
        m_UserCode = mUserCode;
        m_TowerID = mTowerId;
        m_ProjectileID = mProjectileId;
        m_Direction = mDirection;
        m_Force = mForce;
        m_CollisionPoint = mCollisionPoint;
        m_TrackedID = mTrackedId;
        m_RandSeed = mSeed;
        m_Frame = mFrame > 100 ? mFrame - 100 : mFrame;
    }

    /// <summary>
    /// Decides between running now and deferring. An exact frame match, or a frame that does not
    /// fall within the next 50 frames after the counter, executes immediately. A frame inside that
    /// window is registered with FrameManager, which is expected to call back on that frame.
    /// </summary>
    public void ProcessRequest()
    {
        if (m_Frame == FrameManager.FrameCounter)
            ExecuteRequest();
        else
        {
            // Frame numbers wrap around, so a lower number may still lie ahead
            int tFrame = m_Frame < FrameManager.FrameCounter && FrameManager.FrameCounter + 50 > 100 ? m_Frame + 100 : m_Frame;
            // Worked window: with the counter at 80 and m_Frame 10, tFrame becomes 110, which lies
            // in (80, 130], so the request is queued under key 10. With the counter at 30 and
            // m_Frame 10, there is no wrap because 80 is not above 100, so tFrame stays 10 and the
            // request runs now.
            if (tFrame <= FrameManager.FrameCounter + 50 && tFrame > FrameManager.FrameCounter)
            {
                // Frame is in the future
                if (!FrameManager.FrameCallbackList.ContainsKey(m_Frame))
                    FrameManager.FrameCallbackList[m_Frame] = new FrameManager.FrameCallbacksData();
                // Several requests can share one frame key. The FrameCallbacksData entry is
                // created on first use and each request is appended to it, so queueing never
                // replaces earlier requests for the same frame.
                FrameManager.FrameCallbackList[m_Frame].AddRequestExecutor(this);
            }
            else    // Needed but we are in the past..... Reset to curr frame
                ExecuteRequest();
        }
    }

    /// <summary>
    /// Fires only when a controller exists for m_UserCode. Otherwise the request is dropped
    /// silently. The elapsed time comes from FrameManager.TimeSinceFrame on the stored frame and is
    /// passed with the seed to GameManager.FireProjectile.
    /// </summary>
    public void ExecuteRequest()
    {
        PlayerController tController = GameManager.Instance.GetPlayerControllerByID(m_UserCode);
        if (tController != null)
        {
            GameManager.Instance.FireProjectile(tController.Player, m_TowerID, m_ProjectileID, m_Direction, m_Force, m_CollisionPoint, m_TrackedID, FrameManager.TimeSinceFrame(m_Frame), m_RandSeed);
            // Runs only after the projectile has been fired, and is keyed by the tracked ID.
            TranslationGameplay.ProcessShotAction(m_TrackedID);
        }
    }
}
/// <summary>
/// Fires a projectile from a tower at a fixed world position. Unlike FireShotRequest, it carries no
/// direction, force or seed, and it passes no elapsed time when firing.
/// </summary>
public class FireShotAtTargetRequest : IRequestExecutor
{
    public string m_UserCode;
    public string m_TowerID;
    public int m_ProjectileID;
    public Vector3 m_Target;
    public int m_CollisionPoint;
    public string m_TrackedID;
    public int m_Frame;

    /// <summary>
    /// Stores the frame with the same reduction as FireShotRequest, so 150 is stored as 50. mFrame
    /// defaults to 0.
    /// </summary>
    public FireShotAtTargetRequest(string mUserCode, string mTowerId, int mProjectileId, Vector3 mTarget, int mCollisionPoint, string mTrackedId, int mFrame = 0)
    {
        m_UserCode = mUserCode;
        m_TowerID = mTowerId;
        m_ProjectileID = mProjectileId;
        m_Target = mTarget;
        m_CollisionPoint = mCollisionPoint;
        m_TrackedID = mTrackedId;
        m_Frame = mFrame > 100 ? mFrame - 100 : mFrame;
    }

    /// <summary>
    /// Uses the same 50-frame scheduling window as FireShotRequest.ProcessRequest.
    /// </summary>
    public void ProcessRequest()
    {
        if (m_Frame == FrameManager.FrameCounter)
            ExecuteRequest();
        else
        {
            // Frame numbers wrap around, so a lower number may still lie ahead
            int tFrame = m_Frame < FrameManager.FrameCounter && FrameManager.FrameCounter + 50 > 100 ? m_Frame + 100 : m_Frame;
            // Example: with the counter at 95 and m_Frame 20, tFrame is 120, which lies in (95,
            // 145], so the request is queued. With the counter at 95 and m_Frame 96, there is no
            // wrap and 96 lies in the window, so the request is also queued.
            if (tFrame <= FrameManager.FrameCounter + 50 && tFrame > FrameManager.FrameCounter)
            {
                // Frame is in the future
                if (!FrameManager.FrameCallbackList.ContainsKey(m_Frame))
                    FrameManager.FrameCallbackList[m_Frame] = new FrameManager.FrameCallbacksData();
                FrameManager.FrameCallbackList[m_Frame].AddRequestExecutor(this);
            }
            else    // Needed but we are in the past..... Reset to curr frame
                ExecuteRequest();
        }
    }

    /// <summary>
    /// Does nothing when no controller matches m_UserCode. Otherwise it fires at m_Target and then
    /// reports the tracked ID.
    /// </summary>
    public void ExecuteRequest()
    {
        PlayerController tController = GameManager.Instance.GetPlayerControllerByID(m_UserCode);
        if (tController != null)
        {
            GameManager.Instance.FireProjectileAtTarget(tController.Player, m_TowerID, m_ProjectileID, m_Target, m_CollisionPoint, m_TrackedID);
            TranslationGameplay.ProcessShotAction(m_TrackedID);
        }
    }

}
/// <summary>
/// Holds the outcome of a shot whose projectile was not in GameManager.m_Projectiles when the
/// result arrived. It has no frame scheduling.
/// </summary>
public class ShotActionUpdate
{
    public string m_ProjectileID;
    public bool m_SuccessState;
    public long m_TimeStep;
    public bool m_ShotFromBallista;

    public ShotActionUpdate(string mProjectileId, bool mSuccessState, long mTimeStep, bool a_ShotFromBallista)
    {
        m_ProjectileID = mProjectileId;
        m_SuccessState = mSuccessState;
        m_TimeStep = mTimeStep;
        m_ShotFromBallista = a_ShotFromBallista;
    }

    /// <summary>
    /// Scans every live projectile with no early exit, so all projectiles sharing m_ProjectileID
    /// are ended with the same two flags. If none matches, nothing happens.
    /// </summary>
    public void ProcessRequest()
    {
        for (int i = 0; i < GameManager.Instance.m_Projectiles.Count; i++)
        {
            if (GameManager.Instance.m_Projectiles[i].m_ShotID == m_ProjectileID)
            {
                GameManager.Instance.m_Projectiles[i].EndProjectile(m_SuccessState, m_ShotFromBallista);
            }
        }
    }
}
/// <summary>
/// Applies damage to one tower of one player at a scheduled frame.
/// </summary>
public class DamageRequest : IRequestExecutor
{
    public int m_AttackerID;
    public int m_PlayerID;
    public string m_TowerID;
    public float m_Damage;
    public int m_Frame;

    /// <summary>
    /// mFrame defaults to 0, and a frame above 100 is reduced by 100.
    /// </summary>
    public DamageRequest(int mAttackerId, int mPlayerId, string mTowerId, float mDamage, int mFrame = 0)
    {
        
        m_AttackerID = mAttackerId;
        m_PlayerID = mPlayerId;
        m_TowerID = mTowerId;
        m_Damage = mDamage;
        m_Frame = mFrame > 100 ? mFrame - 100 : mFrame;
    }

    /// <summary>
    /// Uses the same 50-frame scheduling window as FireShotRequest.ProcessRequest.
    /// </summary>
    public void ProcessRequest()
    {
        if (m_Frame == FrameManager.FrameCounter)
            ExecuteRequest();
        else
        {
            // Frame numbers wrap around, so a lower number may still lie ahead
            int tFrame = m_Frame < FrameManager.FrameCounter && FrameManager.FrameCounter + 50 > 100 ? m_Frame + 100 : m_Frame;
            // Example: with the counter at 70 and m_Frame 15, tFrame is 115, which lies in (70,
            // 120], so the request is queued under key 15.
            if (tFrame <= FrameManager.FrameCounter + 50 && tFrame > FrameManager.FrameCounter)
            {
                // Frame is in the future
                if (!FrameManager.FrameCallbackList.ContainsKey(m_Frame))
                    FrameManager.FrameCallbackList[m_Frame] = new FrameManager.FrameCallbacksData();
                FrameManager.FrameCallbackList[m_Frame].AddRequestExecutor(this);
            }
            else    // Needed but we are in the past..... Reset to curr frame
                ExecuteRequest();
        }
    }

    /// <summary>
    /// Both the player key and the tower key must exist, otherwise the damage is dropped. The hit
    /// is always applied as DamageType.EXPLOSIVE, and the attacker ID is passed through to TakeHit.
    /// </summary>
    public void ExecuteRequest()
    {
        if (GameManager.Instance.m_TowerReferences.ContainsKey(m_PlayerID) && GameManager.Instance.m_TowerReferences[m_PlayerID].ContainsKey(m_TowerID))
        {
            GameManager.Instance.m_TowerReferences[m_PlayerID][m_TowerID].TakeHit(m_AttackerID, m_Damage, DamageType.EXPLOSIVE);
        }
    }

}
/// <summary>
/// Destroys one tower of one owner outright at a scheduled frame.
/// </summary>
public class DestroyTowerRequest : IRequestExecutor
{
    public string m_TowerID;
    public int m_OwnerID;
    public int m_Frame;

    //  Destroys an object on the players map
    public DestroyTowerRequest(string a_TowerID, int a_OwnerID, int a_Frame)
    {
        // Unlike the other requests, the frame has no default value, but it is reduced in the same
        // way when above 100.
        m_TowerID = a_TowerID;
        m_OwnerID = a_OwnerID;
        m_Frame = a_Frame > 100 ? a_Frame - 100 : a_Frame;
    }

    /// <summary>
    /// Uses the same 50-frame scheduling window as FireShotRequest.ProcessRequest.
    /// </summary>
    public void ProcessRequest()
    {
        if (m_Frame == FrameManager.FrameCounter)
            ExecuteRequest();
        else
        {
            // Frame numbers wrap around, so a lower number may still lie ahead
            int tFrame = m_Frame < FrameManager.FrameCounter && FrameManager.FrameCounter + 50 > 100 ? m_Frame + 100 : m_Frame;
            // Example: with the counter at 40 and m_Frame 85, tFrame stays 85. Since 85 exceeds 90
            // is false, 85 falls inside (40, 90] and the request is queued.
            if (tFrame <= FrameManager.FrameCounter + 50 && tFrame > FrameManager.FrameCounter)
            {
                // Frame is in the future
                if (!FrameManager.FrameCallbackList.ContainsKey(m_Frame))
                    FrameManager.FrameCallbackList[m_Frame] = new FrameManager.FrameCallbacksData();
                FrameManager.FrameCallbackList[m_Frame].AddRequestExecutor(this);
            }
            else    // Needed but we are in the past..... Reset to curr frame
                ExecuteRequest();
        }
    }

    /// <summary>
    /// Both branches write through Debug.LogError. Destruction goes straight to
    /// m_HitPoints.DestroyTowerNow rather than through TakeHit.
    /// </summary>
    public void ExecuteRequest()
    {
        if (GameManager.Instance.m_TowerReferences.ContainsKey(m_OwnerID) && GameManager.Instance.m_TowerReferences[m_OwnerID].ContainsKey(m_TowerID))
        {
            Debug.LogError("Destroying Object with Owner ID of [" + m_OwnerID + "] and Tower ID of [" + m_TowerID + "]");
            GameManager.Instance.m_TowerReferences[m_OwnerID][m_TowerID].m_HitPoints.DestroyTowerNow();
        }
        else
        {
            Debug.LogError("Tower with this ID Does not exist.");
        }
    }


}
/// <summary>
/// Asks a tower to shoot down a specific projectile at a scheduled frame.
/// </summary>
public class AntiAirShotRequest : IRequestExecutor
{
    public int m_PlayerID;
    public string m_TowerID;
    public string m_ProjectileID;
    public int m_Frame;

    public AntiAirShotRequest(int a_PlayerID, string a_TowerID, string a_ProjectileID, int a_Frame)
    {
        m_PlayerID = a_PlayerID;
        m_TowerID = a_TowerID;
        m_ProjectileID = a_ProjectileID;
        m_Frame = a_Frame > 100 ? a_Frame - 100 : a_Frame;
    }

    /// <summary>
    /// Uses the same 50-frame scheduling window as FireShotRequest.ProcessRequest.
    /// </summary>
    public void ProcessRequest()
    {
        if (m_Frame == FrameManager.FrameCounter)
            ExecuteRequest();
        else
        {
            // Frame numbers wrap around, so a lower number may still lie ahead
            int tFrame = m_Frame < FrameManager.FrameCounter && FrameManager.FrameCounter + 50 > 100 ? m_Frame + 100 : m_Frame;
            // Example: with the counter at 99 and m_Frame 1, tFrame is 101, which lies in (99,
            // 149], so the request waits for frame 1 after the wrap.
            if (tFrame <= FrameManager.FrameCounter + 50 && tFrame > FrameManager.FrameCounter)
            {
                // Frame is in the future
                if (!FrameManager.FrameCallbackList.ContainsKey(m_Frame))
                    FrameManager.FrameCallbackList[m_Frame] = new FrameManager.FrameCallbacksData();
                FrameManager.FrameCallbackList[m_Frame].AddRequestExecutor(this);
            }
            else    // Needed but we are in the past..... Reset to curr frame
                ExecuteRequest();
        }
    }

    /// <summary>
    /// An AABallista component takes priority. The early return means a tower that has both
    /// components only marks the projectile on the ballista. A tower with neither component ignores
    /// the request.
    /// </summary>
    public void ExecuteRequest()
    {
        if (GameManager.Instance.m_TowerReferences.ContainsKey(m_PlayerID) && GameManager.Instance.m_TowerReferences[m_PlayerID].ContainsKey(m_TowerID))
        {
            AABallista tBall = GameManager.Instance.m_TowerReferences[m_PlayerID][m_TowerID].GetComponent<AABallista>();
            if (tBall != null)
            {
                tBall.MarkProjectileForShootDown(m_ProjectileID);
                return;
            }

            AAShield tShield = GameManager.Instance.m_TowerReferences[m_PlayerID][m_TowerID].GetComponent<AAShield>();
            if (tShield != null)
            {
                tShield.MarkProjectileForShootDown(m_ProjectileID);
            }
        }
    }
}
/// <summary>
/// Queues a unit spawn on a tower's spawner at a scheduled frame.
/// </summary>
public class SpawnRequest : IRequestExecutor
{
    public int m_PlayerID;
    public string m_TowerID;
    public string m_UnitID;
    public int m_Frame;

    public SpawnRequest(int a_PlayerID, string a_TowerID, string a_UnitID, int a_Frame)
    {
        m_PlayerID = a_PlayerID;
        m_TowerID = a_TowerID;
        m_UnitID = a_UnitID;
        m_Frame = a_Frame > 100 ? a_Frame - 100 : a_Frame;
    }

    /// <summary>
    /// Uses the same 50-frame scheduling window as FireShotRequest.ProcessRequest.
    /// </summary>
    public void ProcessRequest()
    {
        if (m_Frame == FrameManager.FrameCounter)
            ExecuteRequest();
        else
        {
            // Frame numbers wrap around, so a lower number may still lie ahead
            int tFrame = m_Frame < FrameManager.FrameCounter && FrameManager.FrameCounter + 50 > 100 ? m_Frame + 100 : m_Frame;
            // Example: with the counter at 60 and m_Frame 60, the exact match runs before this
            // check. With m_Frame 59, tFrame is 159, which is outside (60, 110], so the request
            // runs immediately.
            if (tFrame <= FrameManager.FrameCounter + 50 && tFrame > FrameManager.FrameCounter)
            {
                // Frame is in the future
                if (!FrameManager.FrameCallbackList.ContainsKey(m_Frame))
                    FrameManager.FrameCallbackList[m_Frame] = new FrameManager.FrameCallbacksData();
                FrameManager.FrameCallbackList[m_Frame].AddRequestExecutor(this);
            }
            else    // Needed but we are in the past..... Reset to curr frame
                ExecuteRequest();
        }
    }

    /// <summary>
    /// Requires the player, the tower and a non-null UnitSpawner. The unit is only added as a
    /// pending spawn, so the spawner decides when it actually appears.
    /// </summary>
    public void ExecuteRequest()
    {
        if (GameManager.Instance.m_TowerReferences.ContainsKey(m_PlayerID) && GameManager.Instance.m_TowerReferences[m_PlayerID].ContainsKey(m_TowerID) && GameManager.Instance.m_TowerReferences[m_PlayerID][m_TowerID].UnitSpawner != null)
        {
            GameManager.Instance.m_TowerReferences[m_PlayerID][m_TowerID].UnitSpawner.AddPendingSpawn(m_UnitID);
        }
    }
}
