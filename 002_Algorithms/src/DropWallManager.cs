/*
 * Drops a wall segment from a point onto the terrain and can tear down the chain of nodes it
 * belongs to. BeginFall grounds the manager, lifts the falling model to the drop height, tints it
 * and computes the fall time; Update eases the model down and on landing crushes nearby units,
 * shows the static wall and paints the collision map. DestroySelf spreads destruction to linked
 * nodes after a delay, tracked through TowerNode_Building's shared m_ThingsBeingDestroyed set and
 * m_LastDestroyedTime.
 */
using UnityEngine;
using System.Collections;

public class DropWallManager : Destroyable
{
    public TowerNode_Building m_Wall;
    public GameObject m_WallFaller;
    public GameObject m_WallExplosionPrefab;
    private int m_OwnerID;

    bool m_IsFalling = false;
    float m_FallTime = 0f;
    Vector3 m_Destination;

    public Renderer[] m_WallColourMatRenderers;

    public bool m_DestroyOnLanding = false;
    public bool m_DestroyOnDrop = false;

    public int OwnerID
    {
        get { return m_OwnerID; }
    }

    public void BeginFall(Vector3 a_FallFromPoint, int a_TeamColour, Race.RaceType a_Race, Vector3 a_NextPoint, int a_OwnerID)
    {
        // Keeps the drop point's x and z but takes the terrain height there, so the manager sits
        // on the ground whatever the drop height.
        m_Destination = new Vector3(a_FallFromPoint.x, MonoBehaviourSingleton<EnvironmentManager>.Instance.GetHeightPosition(a_FallFromPoint.x, a_FallFromPoint.z ), a_FallFromPoint.z);

        this.transform.position = m_Destination;
        float fallDistance = a_FallFromPoint.y - m_Wall.transform.position.y;
        m_WallFaller.transform.position = new Vector3(m_WallFaller.transform.position.x, a_FallFromPoint.y, m_WallFaller.transform.position.z);
        m_WallFaller.gameObject.SetActive(true);

        m_WallFaller.GetComponent<TweenScale>().PlayForward();

        m_WallFaller.transform.LookAt(a_NextPoint + Vector3.up);

        // Free-fall time sqrt(2h / g), with gravity expected to be negative: a 5 unit drop under
        // -9.81 gives sqrt(10 / 9.81), about 1.01 seconds.
        m_FallTime = Mathf.Sqrt(fallDistance * -2 / EnvironmentManager.CurrentGravity);
        m_IsFalling = true;

        for (int i = 0; i < m_WallColourMatRenderers.Length; ++i)
        {
            if (m_WallColourMatRenderers[i].material != null &&
                m_WallColourMatRenderers[i].material.HasProperty("_Color"))
            {
                m_WallColourMatRenderers[i].material.SetColor("_Color", TeamColorPicker.GetPlayerColor(a_TeamColour, a_Race));
            }
            
        }

        m_OwnerID = a_OwnerID;
        m_Wall.SetColor(a_TeamColour);
    }

    public override void DestroySelf(Destroyable a_RequestOrigin)
    {
        // A null origin runs with zero delay; requests passed on from a linked node wait 0.1
        // seconds, so destruction ripples along the chain node by node.
        if( a_RequestOrigin == null )
        {
            StartCoroutine( DelayedDestroy(a_RequestOrigin, 0) );
        }
        else
        {
            StartCoroutine( DelayedDestroy(a_RequestOrigin, 0.1f) );
        }
    }

    IEnumerator DelayedDestroy( Destroyable a_RequestOrigin, float a_DelayDuration )
    {
        if(m_Prev != null)
        {
            TowerNode_Building.m_ThingsBeingDestroyed.Add(this);
        }

        yield return new WaitForSeconds( a_DelayDuration );
        
        if (m_WallFaller.activeInHierarchy)
        {
            if (m_WallExplosionPrefab != null)
            {
                E3CrappyPoolManager.GetObject(3, m_WallFaller.transform.position, Quaternion.identity);
            }
        }
        else if (m_Wall.gameObject.activeInHierarchy)
        {
            if (m_WallExplosionPrefab != null)
            {
                E3CrappyPoolManager.GetObject(3, m_Wall.transform.position, Quaternion.identity);
            }
        }

        // The previous link is followed only when it is an active wall manager other than the
        // requester, so destruction doesn't bounce back; nulling it afterwards stops a repeat
        // pass.
        if ( (m_Prev != null) && (m_Prev.gameObject.activeInHierarchy) && (m_Prev != a_RequestOrigin) && (m_Prev is DropWallManager))
        {
            m_Prev.DestroySelf(this);
            m_Prev = null;
        }

        for (int i = 0; i < m_NextNodes.Count; ++i)
        {
            if (m_NextNodes[i] != null && m_NextNodes[i].gameObject.activeInHierarchy && m_NextNodes[i] != a_RequestOrigin)
            {
                m_NextNodes[i].DestroySelf(this);
                m_NextNodes[i] = null;
            }
        }

        TowerNode_Building.m_ThingsBeingDestroyed.Remove(this);
        TowerNode_Building.m_LastDestroyedTime = Time.realtimeSinceStartup;

        m_IsFalling = false;
        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// If the object is disabled before DelayedDestroy reaches its cleanup, it is removed from the
    /// shared set here and the timestamp still updated.
    /// </summary>
    void OnDisable()
    {
        if( TowerNode_Building.m_ThingsBeingDestroyed.Contains(this) )
        {
            TowerNode_Building.m_ThingsBeingDestroyed.Remove(this);

            TowerNode_Building.m_LastDestroyedTime = Time.realtimeSinceStartup;
        }
    }

    void Awake()
    {
        m_Wall.m_ThisTowerNode = TowerNode.NewTowerNode(m_Wall.gameObject, true);
    }

    void Update()
    {
        if (m_IsFalling == true)
        {
            if (m_DestroyOnDrop)
            {
                DestroySelf(this);
            }

            // The factor deltaTime / m_FallTime grows as time runs out: with 1 second left and a
            // 0.02 second frame the model covers 2% of the gap, and with 0.02 seconds left it
            // reaches 1 and lands exactly.
            m_WallFaller.transform.position = Vector3.Lerp(m_WallFaller.transform.position, m_Destination, Time.deltaTime / m_FallTime);

            // Checked before the decrement below, so landing happens on the frame after the
            // remaining time reaches zero or less.
            if (m_FallTime <= 0f)
            {
                // Wall have fallen. Flash up the static object so it looks like a switch happen.
                // This also give the particle a minor amount of time to do their thing.
                CrushUnitsOnLand();

                m_IsFalling = false;
                m_Wall.gameObject.SetActive(true);
                m_Wall.PaintCollisionMap();

                m_WallFaller.gameObject.SetActive(false);

                if (m_DestroyOnLanding)
                {
                    DestroySelf(this);
                }
            }

            m_FallTime -= Time.deltaTime;
        }
    }

    [SerializeField] private float m_CrushRadius = 1.3f;

    float _Distance;
    /// <summary>
    /// Hits units within m_CrushRadius horizontally and within the same distance above or below, a
    /// flat cylinder around the landing point. Online, only the owner's local client sends the
    /// damage over the network; otherwise it is applied directly. m_OwnerID is treated as
    /// one-based.
    /// </summary>
    private void CrushUnitsOnLand()
    {
        for (int i = 0; i < GameManager.Instance.m_UnitList.Count; ++i)
        {
            if (GameManager.Instance.m_UnitList[i] == null) continue;

            _Distance = this.transform.position.HeightlessDistance(GameManager.Instance.m_UnitList[i].transform.position);

            if (_Distance < m_CrushRadius )
            {
                if (GameManager.Instance.m_UnitList[i].transform.position.y < ((this.transform.position.y + m_CrushRadius)))
                {
                    if (GameManager.Instance.m_UnitList[i].transform.position.y > ((this.transform.position.y - m_CrushRadius)))
                    {
                        if (GameManager.Instance.m_UnitList[i].TowerNode_Building == null)
                        {
                            Debug.LogError("TowerNode Null");
                            continue;
                        }

                        GameManager.Instance.m_UnitList[i].TowerNode_Building.m_HitPoints.ApplyExplosiveForce(this.transform.position, m_CrushRadius);

                        if (GameManager.Instance.m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
                        {
                            if (GameManager.Instance.m_PlayerList[m_OwnerID - 1].m_IsLocalPlayer)
                            {
                                NetworkManager.DamageEntity(m_OwnerID - 1, GameManager.Instance.m_UnitList[i].m_PlayerID - 1, GameManager.Instance.m_UnitList[i].TowerNode_Building.m_TowerID, 1);
                            }
                        }
                        else
                        {
                            GameManager.Instance.m_UnitList[i].TowerNode_Building.m_HitPoints.ApplyDamage((m_OwnerID - 1), 1, DamageType.EXPLOSIVE);
                        }
                    }
                }
            }
        }
    }
}
