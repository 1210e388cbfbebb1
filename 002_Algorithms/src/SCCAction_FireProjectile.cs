/*
 * Records one projectile shot for the action log, and the base constructor stamps the seconds
 * since game start. The parameterless constructor lets XmlSerializer create instances when
 * reading.
 */
using System;

#region SERIALIZED-CLASSES
// Default Serializable Class that can be inherited from.
[Serializable]
public class SCCAction_FireProjectile : SCCAction
{
    public int m_PlayerID;
    public string m_TowerID;
    public string m_TowerIDMixed;
    public int m_ProjectileID;
    public float m_Angle;
    public float m_Force;
    public string m_ShotID;
	
    public SCCAction_FireProjectile(int a_PlayerID, string a_TowerID, 
		int a_ProjectileID, float a_Angle, float a_Force, string a_ShotID) 
			: base(string.Empty) 
	{
        this.m_PlayerID = a_PlayerID;
        this.m_TowerID = a_TowerID;
        // Wraps the tower ID in an X on each side, so "12" becomes "X12X".
        this.m_TowerIDMixed = "X" + m_TowerID + "X";
        this.m_ProjectileID = a_ProjectileID;
        this.m_Angle = a_Angle;
        this.m_Force = a_Force;
        this.m_ShotID = a_ShotID;
    }
    public SCCAction_FireProjectile() : base(string.Empty) { }
}
#endregion
