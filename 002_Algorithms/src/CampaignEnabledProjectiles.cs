/*
 * Holds the set of projectile types a campaign allows, reached through a static instance set in
 * Awake. EnableProjectile and DisableProjectile keep the list free of duplicates, and
 * CheckProjectile reports whether a type is in it.
 */
using System.Collections.Generic;

using UnityEngine;

public class CampaignEnabledProjectiles : MonoBehaviour
{
    public List<ProjectileIdentifier> m_AllowedProjectileTypes;

    public static CampaignEnabledProjectiles m_Instance;

    void Awake()
    {
        // If several instances exist, the last one to wake wins. m_Instance stays null until one
        // has woken.
        m_Instance = this;
    }

    public bool CheckProjectile(ProjectileIdentifier a_ProjType)
    {
        return m_AllowedProjectileTypes.Contains(a_ProjType);
    }

    public void EnableProjectile(ProjectileIdentifier a_ProjType)
    {
        if (!m_AllowedProjectileTypes.Contains(a_ProjType))
        {
            m_AllowedProjectileTypes.Add(a_ProjType);
        }
    }

    public void DisableProjectile(ProjectileIdentifier a_ProjType)
    {
        if (m_AllowedProjectileTypes.Contains(a_ProjType))
        {
            m_AllowedProjectileTypes.Remove(a_ProjType);
        }
    }
}
