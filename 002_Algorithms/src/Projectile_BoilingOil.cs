/*
 * On landing, spawns an oil field rotated by a_Rotation about the vertical axis and snapped to the
 * terrain height given by EnvironmentManager. It hands the field's FlammableSubstance the owner,
 * optionally ignites it, and then runs the base landing for damage and destruction.
 */
using UnityEngine;

public class Projectile_BoilingOil : Projectile_Base
{
    public GameObject m_OilFieldPrefab;
    public GameObject m_ExplodePrefab;
    public bool m_SetFireOnCollision;
    
    protected override void HandleProjectileFinishedFlight(Vector3 a_PathPoint, bool a_Successful, float a_Rotation, string a_RegisteredID)
    {
        GameObject oilField = Instantiate(m_OilFieldPrefab, a_PathPoint, Quaternion.Euler(0.0f, a_Rotation, 0.0f)) as GameObject;
        Transform oilFieldTransform = oilField.transform;

        // Only the Y coordinate is replaced, using the terrain height at the field's X and Z.
        oilField.transform.position = new Vector3(oilField.transform.position.x, MonoBehaviourSingleton<EnvironmentManager>.Instance.GetHeightPosition(oilField.transform.position.x, oilField.transform.position.z, false), oilField.transform.position.z);
        oilFieldTransform.position = new Vector3(oilField.transform.position.x, MonoBehaviourSingleton<EnvironmentManager>.Instance.GetHeightPosition(oilField.transform.position.x, oilField.transform.position.z, false), oilField.transform.position.z);
        FlammableSubstance substance = oilField.GetComponent<FlammableSubstance>();
        // FlammableSubstance is given a 0-based owner index, converted from the projectile's
        // 1-based owner ID.
        substance.m_OwnerID = m_MyProjectile.m_OwnerID - 1;
        if (m_SetFireOnCollision)
        {
            substance.Ignite(-1);
        }
        base.HandleProjectileFinishedFlight(a_PathPoint, a_Successful, a_Rotation, a_RegisteredID);
    }
}
