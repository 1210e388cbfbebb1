/*
 * A madness projectile. Outside campaign play it grows its splash radius at start from the owner
 * commander's trait. On landing it spawns a five-second explosion, applies madness to every
 * Hitpoints target on layer 17 within that radius, and destroys itself. When the owner is the
 * local player, each cow hit that is not yet mad counts toward an achievement. The camera of the
 * creator's screen shakes when tracking and shake-on-land are both set.
 */
using UnityEngine;

public class Projectile_Madness : Projectile_Base
{
    public int m_MadnessDurationTurnBased;
    public float m_MadnessDurationRealtime;
    public GameObject m_ExplodePrefab;

	protected override void Start ()
	{
		base.Start();

		if (CampaignQuest.CampaignActive == false)
		{
            CheckTraitMods();
        }
	}

    public void CheckTraitMods()
    {
        if (GameManager.Instance.m_PlayerList[m_MyProjectile.m_OwnerID - 1].m_Commander != null)
        {
            TraitData madness = GameManager.Instance.m_PlayerList[m_MyProjectile.m_OwnerID - 1].m_Commander.TraitList.GetTrait(TraitID.Expanded_Madness);

            if (madness != null && madness.Level > 0)
            {
                // The radius grows by the trait increment, read as a percentage of the current
                // radius, once for each trait level.
                m_SplashRadius += (m_SplashRadius * (CommanderInfoHelper.GetTraitIncrement(TraitID.Expanded_Madness) / 100) * madness.Level);
            }
        }
    }

    protected override void HandleProjectileFinishedFlight(Vector3 a_PathPoint, bool a_Successful, float a_Rotation, string a_RegisteredID)
    {
        GameObject.Destroy(GameObject.Instantiate(m_ExplodePrefab, m_Transform.position, Quaternion.identity), 5.0f);

        Collider [] madnessTargets = Physics.OverlapSphere(m_Transform.position, m_SplashRadius, (1 << 17));

        foreach (Collider madTarget in madnessTargets)
        {
            Hitpoints hp = madTarget.GetComponent<Hitpoints>();

            // The cow check runs for every collider, even those without Hitpoints. It runs before
            // madness is applied below, so only cows that were not already mad count.
            if (GameManager.Instance.m_PlayerList[m_MyProjectile.m_OwnerID - 1].m_IsLocalPlayer)
            {
                CowAI cow = madTarget.GetComponent<CowAI>();

                if (cow != null && cow.IsMad == false)
                {
                    GameAchievements.ChangeCowIntoMadCow();
                }
            }

            if (hp != null)
            {
                hp.ApplyMadness(true);
            }
        }

        //shake screen if camera tracking is on and if projectile told to shake screen
        if (m_MyProjectile.m_CameraTracking == true && m_ShakeOnLand == true && m_MyProjectile.m_Creator != null)
        {
            // The screen is found through the creator's hit-points player ID, not the projectile's
            // owner ID.
            ScreenManager.m_Instance.getCameraControl(GameManager.GetInstance().m_PlayerList[m_MyProjectile.m_Creator.m_HitPoints.PlayerID - 1].m_ScreenID).Shake();
        }

        GameObject.Destroy(this.gameObject);
    }
}
