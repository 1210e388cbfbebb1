/*
 * Holds a projectile launch, made up of player, tower and projectile IDs plus direction and force.
 * NetworkDeserialize reads it from a delimited string in exactly that field order. Getters and
 * setters expose each field.
 */
using UnityEngine;

public class NModel_ProjectileEvent
{
    private int m_PlayerID;
    private int m_TowerID;
    private int m_ProjectileID;
    private float m_Direction;
    private float m_Force;

    public NModel_ProjectileEvent(int a_PlayerID, int a_TowerID, int a_ProjectileID, float a_Direction, float a_Force)
    {
        m_PlayerID = a_PlayerID;
        m_TowerID = a_TowerID;
        m_ProjectileID = a_ProjectileID;
        m_Direction = a_Direction;
        m_Force = a_Force;
    }

    /// <summary>
    /// Reads three integers and then two floats through NetworkManager.getNextAttrib, advancing the
    /// ref string past them. A non-numeric attribute makes the parse throw.
    /// </summary>
    public static NModel_ProjectileEvent NetworkDeserialize(ref string a_NetworkValue)
    {
        int tPlayerID = int.Parse(NetworkManager.getNextAttrib(ref a_NetworkValue));
        int tTowerID = int.Parse(NetworkManager.getNextAttrib(ref a_NetworkValue));
        int tProjectileID = int.Parse(NetworkManager.getNextAttrib(ref a_NetworkValue));

        float tDirection = float.Parse(NetworkManager.getNextAttrib(ref a_NetworkValue));
        float tForce = float.Parse(NetworkManager.getNextAttrib(ref a_NetworkValue));

        return new NModel_ProjectileEvent(tPlayerID, tTowerID, tProjectileID, tDirection, tForce);
    }

    //get set props
    public int PlayerID
    {
        get { return m_PlayerID; }
        set { m_PlayerID = value; }
    }
    public int TowerID
    {
        get { return m_TowerID; }
        set { m_TowerID = value; }
    }
    public int ProjectileID
    {
        get { return m_ProjectileID; }
        set { m_ProjectileID = value; }
    }
    public float Direction
    {
        get { return m_Direction; }
        set { m_Direction = value; }
    }
    public float Force
    {
        get { return m_Force; }
        set { m_Force = value; }
    }
}
