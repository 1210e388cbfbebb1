/*
 * Fires one projectile from a set flinger with a set angle and strength when triggered. The editor
 * gizmo draws that aim, and saving appends the flinger's owner and tower ID.
 */
using UnityEngine;

public class Event_FireProjectile : CampaignCustomEvent
{
	public TowerNode_Flinger m_Flinger;
	public int m_ProjectileID;
	public float m_Angle;
	public float m_Strength;
	public bool m_OnlyTriggerOnce;


	protected override void Start()
	{
		base.Start();
		// Set after base.Start, so the type is only correct once Start has run.
		m_Type = EventType.FIREPROJECTILE;
	}

	public override void TriggerEvent()
	{
		// With no flinger set the event does nothing.
		if (m_Flinger == null)
		{
			return;
		}
		base.TriggerEvent();
		m_Flinger.FireProjectile(m_ProjectileID, m_Angle, m_Strength, false, false, GameManager.Instance.GetTrackedID(true), -1, 0, 0);
	}

	private void OnDrawGizmos()
	{
		// The offset points along the angle measured from +Z: angle 0 gives (0, 1), so +Z, and
		// angle 90 gives cos 180 = -1, negated to +1, so +X.
		float _XPos = Mathf.Cos((m_Angle + 90) * Mathf.PI / 180) * -1;
		float _ZPos = Mathf.Sin((m_Angle + 90) * Mathf.PI / 180);

		if (m_Flinger != null)
		{
			// The line is 12 units per unit of strength, so strength 1 draws 12 units, starting
			// one unit above the flinger.
			Gizmos.DrawLine(m_Flinger.transform.position + Vector3.up, new Vector3(_XPos * (m_Strength * 12), 0, _ZPos * (m_Strength * 12)) + m_Flinger.transform.position + Vector3.up);
		}
	}

	public override void SerializeEvent(UnitySerializer a_US)
	{
		base.SerializeEvent(a_US);

		// A count of 0 or 1 flinger towers, then the pair, in the layout the loader reads for WAKEAITOWER.
		int _HasTower = m_Flinger != null ? 1 : 0;
		a_US.Serialize(_HasTower);
		if (m_Flinger != null)
		{
			// The owner ID comes first, then the tower ID.
			a_US.Serialize(m_Flinger.ThisBuilding.m_HitPoints.PlayerID);
			a_US.Serialize(m_Flinger.ThisBuilding.m_TowerID);
		}
	}
}
