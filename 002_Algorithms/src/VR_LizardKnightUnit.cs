/*
 * A lizard knight that walks forward while attacking and plays a death animation when killed. On
 * death it reports the kill to the ballista game manager.
 */
using UnityEngine;

public class VR_LizardKnightUnit : MonoBehaviour
{
	public Animation m_Anim;

	public VR_BallistaGameManager m_GameManager;

	public float m_Health = 100f;

	public float m_MoveSpeed = 1f;

	/// <summary>
	/// 0 = idle
	/// 1 = attacking
	/// 2 = dead
	/// </summary>
	protected int m_UnitState;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		MoveToTower();
	}

	public void Attack()
	{
		m_UnitState = 1;
	}

	public void Kill()
	{
		// Only an attacking unit can die, and dying sets state 2, so repeated hits report the kill
		// once.
		if (m_UnitState == 1)
		{
			m_UnitState = 2;
	
			m_Anim.CrossFade("GenericDeath", 0.5f);

			gameObject.GetComponent<Collider>().enabled = false;

			// Removing the rigidbody and disabling the collider stop further physics hits during
			// the three-second delay before the object is destroyed.
			Destroy(gameObject.GetComponent<Rigidbody>());

			Destroy(gameObject, 3f);

			m_GameManager.KilledLizard();
		}
	}

	private void MoveToTower()
	{
		if (m_UnitState == 1)
		{
			// Moves along the unit's own forward axis, which the spawner aims at the manager.
			transform.Translate(0f, 0f, Time.deltaTime * m_MoveSpeed);
		}
	}
}
