/*
 * A bouncing landmine projectile that splits at the start of each fall that follows a rise. While
 * its rigidbody's vertical velocity is zero or upward it is armed. On the first falling frame it
 * spawns two landmine copies that share its velocity and are pushed apart along its right axis.
 * Each copy is parented under the flinger's projectile parent, gets fling data copied from this
 * projectile, and starts a new wait event. Two visual child objects are toggled every frame to
 * show whether a split is still pending.
 */
using UnityEngine;

public class Projectile_Landmine : Projectile_Base
{
    public GameObject m_SplitEffectPrefab;
    public GameObject m_UnsplitVisibleGO;
    public GameObject m_PostSplitVisibleGO;

    protected Rigidbody m_Rigidbody;
    public GameObject m_LandminePrefab;

    protected bool m_canSplit = false;

    protected override void Start()
    {
        // The rigidbody is cached here because Update reads its velocity every frame and assumes
        // it is present.
        m_Rigidbody = this.GetComponent<Rigidbody>();
        base.Start();
    }

    protected void Update()
    {
        // Zero vertical velocity counts as rising, so a mine at rest stays armed and does not
        // split.
        if (m_Rigidbody.velocity.y >= 0.0f) //rising
        {
            m_canSplit = true; //allowed to split on the next descent
        }
        else //falling
        {
            if (m_canSplit)
            {
                m_canSplit = false; //can only split once
                if (m_SplitEffectPrefab != null)
                {
                    GameObject.Instantiate(m_SplitEffectPrefab, m_Transform.position, Quaternion.identity);
                }
                else
                {
                    Debug.LogWarning("Split effect prefab is null on [" + this + "]!", this);
                }

                GameObject go = GameObject.Instantiate(m_LandminePrefab, m_Transform.position, m_Transform.rotation) as GameObject;
                Rigidbody go_rb = go.GetComponent<Rigidbody>();
                go_rb.velocity = m_Rigidbody.velocity;
                // ForceMode.Force applied once acts over a single physics step, scaled by the
                // timestep, so the push is a brief nudge rather than a steady thrust. The second
                // copy gets the same push negated.
                go_rb.AddForce(m_Transform.right * 150, ForceMode.Force); //right direction definitions assume right facing
                go_rb.transform.parent = TowerNode_Flinger.m_ProjectilesParent;
                FPSetup(go);
                // A wait event is started for each spawned copy, so every split adds two.
                GameManager.GetInstance().StartNewWaitEvent();

                GameObject go2 = GameObject.Instantiate(m_LandminePrefab, m_Transform.position, m_Transform.rotation) as GameObject;
                Rigidbody go2_rb = go2.GetComponent<Rigidbody>();
                go2_rb.velocity = m_Rigidbody.velocity;
                go2_rb.AddForce(m_Transform.right * -150, ForceMode.Force); //right direction definitions assume right facing
                go2_rb.transform.parent = TowerNode_Flinger.m_ProjectilesParent;
                FPSetup(go2);
                GameManager.GetInstance().StartNewWaitEvent();
            }
        }

        // The unsplit visual shows only while armed. After a split, or while falling unarmed, the
        // post-split visual shows instead.
        m_UnsplitVisibleGO.SetActive(m_canSplit);
        m_PostSplitVisibleGO.SetActive(!m_canSplit);
    }

    /// <summary>
    /// Copies fling state from this object's FlingProjectile onto a spawned copy, so both objects
    /// must carry that component.
    /// </summary>
    protected void FPSetup(GameObject go)
    {
        FlingProjectile fp = this.GetComponent<FlingProjectile>();
        FlingProjectile new_fp = go.GetComponent<FlingProjectile>();
        new_fp.m_FlungTowerTransform = fp.m_FlungTowerTransform; //be sure to keep the poor guy's information!
        new_fp.m_LaunchAngle = fp.m_LaunchAngle;
        new_fp.m_CurrentParentTower = fp.m_CurrentParentTower;
        // Each copy gets its own new tower node instead of sharing this projectile's, and camera
        // tracking is switched off for the copies.
        new_fp.m_MyNewTowerNode = TowerNode.NewTowerNode(null, false);
        new_fp.m_cameraTracking = false;
    }
}
