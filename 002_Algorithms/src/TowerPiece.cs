using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// A game piece that fires flung projectiles, some of which may collect gems or gold.
/// </summary>
public class TowerPiece : GamePiece
{
    //Flag to determine if this pice can Collect gems and gold.
    public bool m_CanCollectGems;
    public bool m_CanCollectGold;

    public List<FlingProjectile> m_Projectiles = new List<FlingProjectile>();

    public float m_ProjectilePowerModifier = 25.0f;

    //Fired from the animation so that it doesn't appear in the wrong place.
    public void FireProjectile(int a_ProjectileID, float a_Force, float a_FireDirection)
    {
        // Throws when the ID is out of range for the projectile list.
        GameObject FlingObject = m_Projectiles[a_ProjectileID].gameObject;

        GameObject ProjectileClone = MonoBehaviour.Instantiate(FlingObject, gameObject.transform.position + (Vector3.up * 2), Quaternion.identity) as GameObject;
        ProjectileClone.tag = this.gameObject.tag;

        //First component of the force is the direction, second is magnitude of that direction
        Vector3 force = new Vector3(Mathf.Sin(a_FireDirection * Mathf.Deg2Rad), 1, Mathf.Cos(a_FireDirection*Mathf.Deg2Rad)) * a_Force * m_ProjectilePowerModifier;

        ProjectileClone.GetComponent<Rigidbody>().AddForce(force, ForceMode.VelocityChange);

        if (m_AnimationController != null)
        {
             m_AnimationController.FlingProjectile();
        }

        FlingProjectile flingComponent = ProjectileClone.GetComponent<FlingProjectile>();
        flingComponent.m_FlungTowerTransform = this.transform;
        flingComponent.m_LaunchAngle = a_FireDirection;
        flingComponent.m_MyNewTowerNode = TowerNode.NewTowerNode(null, false);
        

        // The projectile becomes a child of the tower, so it moves with the tower transform.
        ProjectileClone.transform.parent = gameObject.transform;
    }

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}
}
