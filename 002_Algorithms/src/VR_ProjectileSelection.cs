/*
 * Holds one projectile prefab reference and declares no methods.
 */
using UnityEngine;

public class VR_ProjectileSelection : MonoBehaviour
{
    public GameObject m_ProjectilePrefab;
}
