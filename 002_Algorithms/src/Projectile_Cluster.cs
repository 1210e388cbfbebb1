/*
 * At the peak of its flight, the projectile splits into two child projectiles fired from its
 * current position and rotation, 25 degrees either side of its shot direction. Offline, the
 * tracked IDs for the children come fresh from GameManager. Online, they are built from the
 * parent's shot ID with fixed suffixes, so the same shot ID always yields the same pair. After the
 * split, the unsplit model is hidden and the post-split model is shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class Projectile_Cluster : Projectile_Base
{
    public GameObject m_ExplodePrefab;
    public GameObject m_SplitEffectPrefab;
    public GameObject m_UnsplitVisibleGO;
    public GameObject m_PostSplitVisibleGO;
    protected Rigidbody m_Rigidbody;
    public GameObject m_ClusterPrefab;

    protected bool m_canSplit;
    

    protected override void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        base.Start();
    }

    protected override void HandlePeakReached(Vector3 a_PathPoint)
    {
        if (!GameManager.Instance.IsOnlineGame) {
            List<string> list = new List<string>();
            list.Add(GameManager.Instance.GetTrackedID(true));
            list.Add(GameManager.Instance.GetTrackedID(true));
            ForceSplit(a_PathPoint, list);
        } else {
            List<string> list = new List<string>();
            list.Add(m_MyProjectile.m_ShotID + "1#");
            list.Add(m_MyProjectile.m_ShotID + "2#");
            ForceSplit(a_PathPoint, list);
        }
    }

    /// <summary>
    /// Reads only the first two IDs, so the list needs at least two entries.
    /// </summary>
    public void ForceSplit(Vector3 a_PathPoint, List<string> m_IDList)
    {
        if (m_SplitEffectPrefab != null)
        {
            Instantiate(m_SplitEffectPrefab, m_Transform.position, Quaternion.identity);
        }

        GameObject clusterPrefab1 = Instantiate(m_ClusterPrefab, m_Transform.position, m_Transform.rotation) as GameObject;
        clusterPrefab1.GetComponent<Projectile>().m_Creator = m_MyProjectile.m_Creator;
        // Each child gets the parent's creator and is marked pending completion before its path is
        // calculated and fired.
        clusterPrefab1.GetComponent<Projectile>().m_PendingCompletion = true;
        clusterPrefab1.GetComponent<Projectile>().CalculateClusterPath(m_MyProjectile.XVelocity, m_MyProjectile.m_ShotDirection - 25f, a_PathPoint, m_IDList[0]);
        clusterPrefab1.GetComponent<Projectile>().FireShot();

        GameObject clusterPrefab2 = Instantiate(m_ClusterPrefab, m_Transform.position, m_Transform.rotation) as GameObject;
        clusterPrefab2.GetComponent<Projectile>().m_Creator = m_MyProjectile.m_Creator;
        clusterPrefab2.GetComponent<Projectile>().m_PendingCompletion = true;
        clusterPrefab2.GetComponent<Projectile>().CalculateClusterPath(m_MyProjectile.XVelocity, m_MyProjectile.m_ShotDirection + 25f, a_PathPoint, m_IDList[1]);
        clusterPrefab2.GetComponent<Projectile>().FireShot();

        m_UnsplitVisibleGO.SetActive(false);
        m_PostSplitVisibleGO.SetActive(true);
    }

    protected void Update()
    {

    }
}
