/*
 * Holds a tower's turn-based and real-time cooldowns, and attack damage (default 1).
 */
using UnityEngine;

public class ReactiveTowerBehaviour : MonoBehaviour
{
	public int m_TurnBased_Cooldown;
	public float m_RealTime_Cooldown;
	public float m_AttackDamage = 1;
}
