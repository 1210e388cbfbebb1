/*
 * Explodes on landing with a five-second explosion effect. Outside campaign play, if the owner's
 * commander has the incendiary trait at level one or higher, it also drops a flammable substance
 * at ground height. It then hands off to the base landing handling.
 */
using UnityEngine;

public class Projectile_PowderKeg : Projectile_Base
{
    public GameObject m_ExplodePrefab;
    public GameObject m_FlamePrefab;

    protected override void HandleProjectileFinishedFlight(Vector3 a_PathPoint, bool a_Successful, float a_Rotation, string a_RegisteredID)
    {
        GameObject.Destroy(GameObject.Instantiate(m_ExplodePrefab, this.transform.position, Quaternion.identity), 5.0f);

        if (m_FlamePrefab != null)
        {
            // The owner ID used for the trait lookup comes from this object's own Projectile
            // component.
            Projectile missilePrefab = (this.gameObject.GetComponent<Projectile>());

            if (CampaignQuest.CampaignActive == false && GameManager.Instance.m_PlayerList[missilePrefab.m_OwnerID - 1].m_Commander != null)
            {
                TraitData incendiary = GameManager.Instance.m_PlayerList[missilePrefab.m_OwnerID - 1].m_Commander.TraitList.GetTrait(TraitID.Incendiary_Keg);

                if (incendiary != null && incendiary.Level > 0)
                {
                    // The flame is placed at the terrain height under the keg, keeping the keg's x
                    // and z, rather than at the keg's own height.
                    Vector3 actualHeight = new Vector3(this.transform.position.x, MonoBehaviourSingleton<EnvironmentManager>.Instance.GetHeightPosition(this.transform.position.x, this.transform.position.z, false), this.transform.position.z);
                    FlammableSubstance fs = (GameObject.Instantiate(m_FlamePrefab, actualHeight, Quaternion.identity) as GameObject).GetComponent<FlammableSubstance>();
                    // Unlike the player-list lookups, the substance's owner ID is stored already
                    // reduced by one.
                    fs.m_OwnerID = m_MyProjectile.m_OwnerID - 1;
                }
            }
        }

        base.HandleProjectileFinishedFlight(a_PathPoint, a_Successful, a_Rotation, a_RegisteredID);
    }
}
