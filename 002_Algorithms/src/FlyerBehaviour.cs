using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles all movement of flying units.
/// </summary>
public class FlyerBehaviour : MonoBehaviour, IMoveable
{
    /// <summary>
    /// Speed is points per second: GetTimeAtPositionX divides a point index by it, so point 10 at
    /// speed 2 is reached at 5 seconds. Zero would make every time infinite.
    /// </summary>
    public float m_MovementSpeed = 1.0f;
    public bool m_SpecialLaunch;
    public float m_Elevation = 3.00f;
    public float m_ElevationLimit = 0.2f;
    public Transform m_GroundParticleTransform;
    protected TowerNode m_TowerNode;
    protected Transform m_Transform;
    protected TowerNode_Building m_MyTowerNode_Building;

    protected int m_PathNo;
    /// <summary>
    /// Turn-based budget: each point advanced costs one, AddMovePoints restores three per call, and
    /// movement halts at zero.
    /// </summary>
    protected int m_MovePoints = 3;

    private float m_FlightTime;
    private int m_CurrentPoint;

    protected List<KeyValuePair<Vector3, float>> m_FlightPath = new List<KeyValuePair<Vector3, float>>();
    protected List<KeyValuePair<Vector3, FlyerBehaviour>> m_Collisions = new List<KeyValuePair<Vector3, FlyerBehaviour>>();
    private bool m_Active;
    private bool m_HasSentDestructionMessage;
    private int m_OwnerPlayerID;

    private Vector3 m_OriginPosition;
    private float m_Angle;

    [SerializeField]
    private FlyerType m_Type;

    //---------------------------------------
    // Getters/Setters:
    //---------------------------------------

    /// <summary>
    /// Returns the tower node building of this unit.
    /// </summary>
    public TowerNode_Building TN_Building
    {
        get
        {
            return m_MyTowerNode_Building;
        }
    }

    public FlyerType Type
    {
        get
        {
            return m_Type;
        }
    }

    /// <summary>
    /// Returns -1 when the building or its hit points are absent, so callers must not use it as a
    /// list index unchecked.
    /// </summary>
    public int PlayerID
    {
        get
        {
            if (m_MyTowerNode_Building != null && m_MyTowerNode_Building.m_HitPoints != null)
            {
                return m_MyTowerNode_Building.m_HitPoints.PlayerID;
            }

            return -1;
        }
    }


    /// <summary>
    /// Handles all Start Logic. 
    /// </summary>
    protected void Start()
    {
        m_Transform = transform;

        if (!m_SpecialLaunch)
        {
            Activate();
        }
    }

    public void Activate()
    {
        m_MyTowerNode_Building = gameObject.GetComponent<TowerNode_Building>();
        // A player ID of -1 falls back to the projectile owner; PlayerID is one-based, hence the
        // "- 1" on every list lookup.
        int playerId = m_MyTowerNode_Building.m_HitPoints.PlayerID;

        if (playerId == -1)
        {
            playerId = GetComponent<Projectile>().m_OwnerID;
        }
        m_OwnerPlayerID = playerId;

        if (CampaignQuest.CampaignActive == false)
        {
            // Campaign flyers are not registered with a player's unit list.
            GameManager.GetInstance().m_PlayerList[playerId - 1].AddUnit(m_Transform, this);
        }

        m_TowerNode = m_MyTowerNode_Building.m_ThisTowerNode;
        GameManager.GetInstance().m_FlyingList.Add(this);
        // The path is built after this flyer joins m_FlyingList, and GetFlightPath skips itself,
        // so collisions are found only against flyers already flying.
        GetFlightPath();
        if (m_MyTowerNode_Building.m_TowerNodeFlinger != null)
        {
            GameManager.GetInstance().m_PlayerList[playerId - 1].AddToOffensiveTowers(m_MyTowerNode_Building.m_TowerNodeFlinger);
        }

        m_Active = true;
    }


    protected void OnDestroy()
    {
        if (GameManager.GetInstance() != null)
        {
            GameManager.GetInstance().m_FlyingList.Remove(this);
            // Activate lists the flyer in its owner's unit list; a gone flyer leaves it.
            if (m_OwnerPlayerID > 0 && m_OwnerPlayerID <= GameManager.GetInstance().m_PlayerList.Count)
            {
                GameManager.GetInstance().m_PlayerList[m_OwnerPlayerID - 1].RemoveUnit(transform);
            }
        }        
    }

    /// <summary>
    /// NotifyServerOfDestruction should be called anytime a flying unit is destroyed.
    /// </summary>
    private void NotifyServerOfDestruction()
    {
        //Notify everyone on the network if they need to destroy this unit
        if (GameManager.Instance.m_PlayerList[m_OwnerPlayerID - 1].m_IsLocalPlayer &&
            m_HasSentDestructionMessage == false)
        {
            //don't send this message to everyone else over and over again when the same unit explodes.
            m_HasSentDestructionMessage = true;
            NetworkManager.DestroyTowerFromClient(m_MyTowerNode_Building.m_TowerID);
        }
    }

    /// <summary>
    /// Used for tracking collisions and other relevant events at key times during flight.
    /// </summary>
    private void Update()
    {
        if (m_Active == false)
        {
            return;
        }

        if (BookManager.Instance.IsActive == true && CampaignQuest.CampaignActive)
        {
            return;
        }

        if (GameManager.GetInstance().m_GameRules.m_TurnBased && m_MovePoints == 0)
        {
            return;
        }

        m_FlightTime += Time.deltaTime;

        // Turns gradually toward the current target point; dividing deltaTime by 2 keeps the turn
        // slower than the move.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(m_FlightPath[m_CurrentPoint].Key - transform.position, Vector3.up), Time.deltaTime / 2);

        // The target counts as reached 0.05 seconds before its scheduled time.
        if (m_FlightPath[m_CurrentPoint].Value - .05f <= m_FlightTime)
        {
            for (int i = 0; i < m_Collisions.Count; i++)
            {
                if (m_Collisions[i].Key == m_FlightPath[m_CurrentPoint].Key)
                {
                    if (m_Collisions[i].Value != null) /// Some weird serialization stuff just to make sure you have collided with the right object
                    {
                        if (GameManager.Instance.m_PlayerList[m_OwnerPlayerID - 1].m_IsLocalPlayer)
                        {
                            GameAchievements.MidAirCollision();
                        }

                        m_Collisions[i].Value.GetComponent<TowerNode_Building>().m_ThisTowerNode.DestroyThisNode();
                        m_TowerNode.DestroyThisNode();

                        NotifyServerOfDestruction();
                    }
                }
            }

            if (m_FlightPath.Count > m_CurrentPoint + 1)
            {
                int jumpCount = 1;
                // Skips points whose time has already passed, for example after a long frame, but
                // always keeps at least two points beyond the new current one.
                while (m_FlightPath.Count > m_CurrentPoint + jumpCount + 2)
                {
                    if (m_FlightPath[m_CurrentPoint + jumpCount].Value - m_FlightTime < 0)
                    {
                        jumpCount++;
                    }
                    else
                    {
                        break;
                    }
                }

                if (GameManager.GetInstance().m_GameRules.m_TurnBased)
                {
                    m_MovePoints--;
                }


                m_CurrentPoint += jumpCount;

            }
            else
            {
                // At the last point the flyer destroys its own node, either on arrival within
                // about 0.22 units (0.05 squared distance) or because no later point exists.
                if ((m_FlightPath[m_CurrentPoint].Key - transform.position).sqrMagnitude < 0.05f || m_CurrentPoint == m_FlightPath.Count - 1)
                {
                    m_TowerNode.DestroyThisNode();

                    NotifyServerOfDestruction();
                }
            }
        }

        // Remaining time to the target; when it is negative the lerp snaps straight to the point.
        float t = m_FlightPath[m_CurrentPoint].Value - m_FlightTime;
        // Dividing the frame time by the remaining time makes the flyer land on the point at its
        // scheduled time, for example 0.02 / 0.1 covers a fifth of the gap.
        float lerpt = Time.deltaTime / t;

        if (lerpt < 0)
        {
            lerpt = 1;
        }

        transform.position = Vector3.Lerp(
            transform.position,
            m_FlightPath[m_CurrentPoint].Key, lerpt);
    }




    /// <summary>
    /// Moves the unit point by point along its flight path using tweens.
    /// </summary>
    protected IEnumerator MoveToPoint()
    {
        bool moving = false;
        // Tween-based alternative to the Update movement: one tween per point, each lasting 1 /
        // m_MovementSpeed seconds.
        while (enabled)
        {
            yield return null;

            if (m_GroundParticleTransform != null)
            {
                var pos = transform.position;

                // Keeps the ground particle directly under the flyer on the terrain surface.
                pos.y = EnvironmentManager.Instance.GetHeightPosition(transform.position.x, transform.position.z, false);
                m_GroundParticleTransform.position = pos;
            }


            if (moving == false)
            {
                TweenPosition.Begin(gameObject, (1.00f / m_MovementSpeed), m_FlightPath[m_PathNo].Key);
                moving = true;
                yield return new WaitForSeconds((1.00f / m_MovementSpeed));
            }
            else
            {
                if (GameManager.GetInstance().m_GameRules.m_TurnBased && m_MovePoints == 0)
                {
                    continue;
                }

                if (GameManager.GetInstance().m_GameRules.m_TurnBased)
                {
                    m_MovePoints--;
                }


                for (int i = 0; i < m_Collisions.Count; i++)
                {
                    if (m_Collisions[i].Key == m_FlightPath[m_PathNo].Key)
                    {
                        if (m_Collisions[i].Value != null) /// Some weird serialization stuff just to make sure you have collided with the right object
                        {
                            if (GameManager.Instance.m_PlayerList[m_OwnerPlayerID - 1].m_IsLocalPlayer)
                            {
                                GameAchievements.MidAirCollision();
                            }
                            
                            m_Collisions[i].Value.GetComponent<TowerNode_Building>().m_ThisTowerNode.DestroyThisNode();
                            m_TowerNode.DestroyThisNode();
                            NotifyServerOfDestruction();
                        }
                    }
                }

                moving = false;
                m_PathNo++;

                // Past the final point the flyer destroys itself and the loop ends.
                if (m_PathNo >= m_FlightPath.Count)
                {
                    m_TowerNode.DestroyThisNode();
                    NotifyServerOfDestruction();
                    break;
                }


            }
        }
    }

    /// <summary>
    /// Currently used to disable movement during projectile slowdown.
    /// </summary>
    public void StopMovement()
    {
        m_Active = false;
    }

    /// <summary>
    /// Currently used to start movement on projectiles after they have slowed down.
    /// </summary>
    public void StartMovement()
    {
        m_Active = true;
    }

    /// <summary>
    /// Command used for turnbased movement. Usually called when a new round is initiated.
    /// </summary>
    public void AddMovePoints()
    {
        m_MovePoints += 3;
    }

    /// <summary>
    /// When a collided with flyer is destroyed, this removes the collision from our flight path.
    /// </summary>
    public void RemoveCollision(FlyerBehaviour a_Flyer)
    {
        for (int i = 0; i < m_Collisions.Count; i++)
        {
            if (m_Collisions[i].Value == a_Flyer)
            {
                m_Collisions.RemoveAt(i);
                // Steps back after a removal so the entry shifted into slot i is still checked.
                i--;
            }
        }
    }

    /// <summary>
    /// This method is used any time something effects the movement of a flyer. It resets the flight path,
    /// based on the units current position.
    /// </summary>
    public void ResetFlightPath()
    {

        // Clears this flyer from each partner's collision list first, so no partner later destroys
        // it against a point that is no longer on its path.
        for (int i = 0; i < m_Collisions.Count; i++)
        {
            m_Collisions[i].Value.RemoveCollision(this);
        }

        m_FlightPath = new List<KeyValuePair<Vector3, float>>();
        m_Collisions = new List<KeyValuePair<Vector3, FlyerBehaviour>>();
        GetFlightPath();

        m_FlightTime = 0;
        m_CurrentPoint = 0;
        m_Active = true;
    }

    /// <summary>
    /// Samples up to 499 points one world unit apart along the facing direction, ending at the
    /// matrix edge or where the path dips below terrain. When loading, origin and angle come from
    /// saved data.
    /// </summary>
    protected void GetFlightPath(bool a_Loading = false)
    {
        if (a_Loading == false)
        {
            m_OriginPosition = transform.position;
            // Yaw plus 90 degrees, wrapped to stay at or below 360.
            m_Angle = transform.eulerAngles.y + 90;
            if (m_Angle > 360)
                m_Angle -= 360;
        }

        float dx = Mathf.Cos(m_Angle * Mathf.PI / 180) * -1;
        float dy = Mathf.Sin(m_Angle * Mathf.PI / 180);
        float ax = 0;
        float ay = 0;
        float maxHeight;
        float tempHeight;

        // Point i is stored at list index i - 1, so m_FlightPath[i - 2] is the previous point.
        for (int i = 1; i < 500; i++)
        {
            maxHeight = 0;
            ax = i * dx;
            ay = i * dy;

            Vector3 nextPoint = new Vector3(m_OriginPosition.x + ax, 0, m_OriginPosition.z + ay);
            var arrayPoint = EnvironmentHelper.ConvertWorldPointToMatrix(nextPoint);
            if (arrayPoint.X > 256 || arrayPoint.Y > 256 || arrayPoint.X < 0 || arrayPoint.Y < 0)
            {
                break;
            }

            for (int k = 0; k < 8; k++)
            {
                // Looks eight units ahead so the flyer climbs before it reaches high ground.
                tempHeight = EnvironmentManager.Instance.GetHeightPosition((i + k) * dx + m_OriginPosition.x, (i + k) * dy + m_OriginPosition.z, true);
                if (tempHeight > maxHeight)
                {
                    maxHeight = tempHeight;
                }
            }

            if (i > 1)
            {
                // With t = 1 the lerp just returns its target: the previous height moved toward
                // terrain plus m_Elevation by at most m_ElevationLimit per point. At a limit of
                // 0.2, a height of 5 with a goal of 3 gives 4.8.
                nextPoint.y = Mathf.Lerp(nextPoint.y, m_FlightPath[i - 2].Key.y - Mathf.Clamp((m_FlightPath[i - 2].Key.y - (maxHeight + m_Elevation)), -m_ElevationLimit, m_ElevationLimit), 1);
            }
            else
            {
                nextPoint.y = Mathf.Lerp(nextPoint.y, maxHeight + m_Elevation, 1);
            }

            for (int j = 0; j < GameManager.GetInstance().m_FlyingList.Count; j++)
            {

                if (GameManager.GetInstance().m_FlyingList[j] == this)
                {
                    continue;
                }

                // Estimates where the other flyer will be at the moment this one reaches point i.
                var pos = GameManager.GetInstance().m_FlyingList[j].GetPosFromCurrentPosAndTime(GetTimeAtPositionX(i));

                float distance = (pos - nextPoint).magnitude;
                if (distance < 2)
                {
                    for (int k = 0; k < m_Collisions.Count; k++)
                    {
                        if (m_Collisions[k].Value == GameManager.GetInstance().m_FlyingList[j])
                        {
                            continue;
                        }
                    }

                    // Collisions are never recorded while the tutorial campaign quest is active.
                    if (CampaignQuest.CampaignActive)
                    {
                        if (CampaignQuest.Instance is TutorialHelpers)
                        {
                            continue;
                        }
                    }
                    m_Collisions.Add(new KeyValuePair<Vector3, FlyerBehaviour>(nextPoint, GameManager.GetInstance().m_FlyingList[j]));

                }
            }

            m_FlightPath.Add(new KeyValuePair<Vector3, float>(nextPoint, GetTimeAtPositionX(i)));

            if (nextPoint.y < EnvironmentManager.Instance.GetHeightPosition(nextPoint.x, nextPoint.z, true))
            {
                break;
            }
        }
    }

    /// <summary>
    /// Returns the flight path position reached after the given time, counted from the current point.
    /// </summary>
    public UnityEngine.Vector3 GetPosFromCurrentPosAndTime(float a_Time)
    {
        float moveBy = a_Time * m_MovementSpeed;
        // The index is clamped to the last point, so asking for a time past the end of the path
        // returns the endpoint.
        return m_FlightPath[(int)Mathf.Min(m_FlightPath.Count - 1, Mathf.RoundToInt(m_CurrentPoint + moveBy))].Key;

    }

    /// <summary>
    /// Used for collisions. When a point in our flight path collides with another point in another flight
    /// path, we take the time 0 of the other flying unit, and pass it in to get the time X.
    /// </summary>
    public float GetTimeAtPositionX(float a_X)
    {
        return a_X / m_MovementSpeed;
    }

    private void OnDrawGizmos()
    {
        for (int i = 0; i < m_FlightPath.Count; i++)
        {
            if (m_FlightPath.Count > 1 && i != 0)
            {
                //Must pass a key for a vector 3 in order to get the position, we use the value --float-- as our time
                Gizmos.DrawLine(m_FlightPath[i - 1].Key, m_FlightPath[i].Key);
            }
        }
    }

    /// <summary>
    /// Serializes all data required, so on load we can regenerate the flight path.
    /// </summary>
    /// <param name="a_US"></param>
    public void Serialize(UnitySerializer a_US)
    {
        // Only origin, angle, flight time, owner, ID and type are stored; the path itself is
        // rebuilt from them on load.
        a_US.Serialize(m_OriginPosition.x);
        a_US.Serialize(m_OriginPosition.z);
        a_US.Serialize(m_Angle);
        a_US.Serialize(m_FlightTime);
        a_US.Serialize(m_MyTowerNode_Building.m_HitPoints.PlayerID);
        a_US.Serialize(m_MyTowerNode_Building.m_TowerID);
        a_US.Serialize((int)m_Type);
    }

    /// <summary>
    /// Loading equivalent of Start
    /// </summary>
    /// <param name="a_Origin"></param>
    /// <param name="a_Angle"></param>
    /// <param name="a_FlightTime"></param>
    public void LoadFlyer(Vector3 a_Origin, float a_Angle, float a_FlightTime, int a_PlayerID, string a_TowerID)
    {
        m_MyTowerNode_Building = gameObject.GetComponent<TowerNode_Building>();
        m_MyTowerNode_Building.m_HitPoints.PlayerID = a_PlayerID;
        m_OwnerPlayerID = a_PlayerID;
        m_MyTowerNode_Building.m_ThisTowerNode = TowerNode.NewTowerNode(gameObject, false);
        m_MyTowerNode_Building.SetColor(GameManager.Instance.m_PlayerList[a_PlayerID - 1].m_PlayerColor, true);
        GameManager.Instance.RegisterNewTower(m_MyTowerNode_Building, a_TowerID);
        m_TowerNode = m_MyTowerNode_Building.m_ThisTowerNode;

        m_OriginPosition = a_Origin;
        m_Angle = a_Angle;
        m_FlightTime = a_FlightTime;


        // Passing true keeps the restored origin and angle instead of reading them from the
        // transform.
        GetFlightPath(true);
        GameManager.GetInstance().m_FlyingList.Add(this);



        if (m_MyTowerNode_Building.m_TowerNodeFlinger != null)
        {
            GameManager.GetInstance().m_PlayerList[a_PlayerID - 1].AddToOffensiveTowers(m_MyTowerNode_Building.m_TowerNodeFlinger);
        }

        m_Active = true;
    }
}
