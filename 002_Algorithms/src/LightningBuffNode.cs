/*
 * A buff node that drops a lightning projectile straight down at a random spot near itself on
 * every tick, but only in offline games. Online strikes arrive through RemoteLightningStrike with
 * a position and tracked ID already chosen.
 */
using UnityEngine;


public class LightningBuffNode : BaseBuffNode
{
	[SerializeField]
	private Projectile m_LightningProjectile = null;
	[SerializeField]
	private float m_Delay = 0;
	[SerializeField]
	private float m_ProjectileStartHeight = 0;

	/// <summary>
	/// With duration 10 and delay 1, real-time games strike only while the timer is between 1 and
	/// 9. Turn-based games ignore the window.
	/// </summary>
	public override void BuffTick()
	{
		// Ignore this function if we're in the delay window for starting/ending.
		// Ignore this function as well if it's online, since it will be done via RPC elsewhere.
		if (((m_DurationTimer < m_Delay || m_DurationTimer > m_DurationRealTime - m_Delay) && !GameManager.Instance.m_GameRules.m_TurnBased) ||
			GameManager.Instance.IsOnlineGame)
			return;

		// The spot is chosen in a square of side 2 × m_Radius, not a circle, and then lifted to
		// terrain height plus m_ProjectileStartHeight.
		Vector3 projectilePosition = new Vector3(transform.position.x + Random.Range(-m_Radius, m_Radius), 0, transform.position.z + Random.Range(-m_Radius, m_Radius));
		projectilePosition.y = MonoBehaviourSingleton<EnvironmentManager>.Instance.GetHeightPosition(projectilePosition.x, projectilePosition.z) + m_ProjectileStartHeight;
		Projectile prj = Instantiate(m_LightningProjectile);
		prj.transform.position = projectilePosition;
		prj.m_Creator = m_Creator;
		prj.CalculateFlightArcStraightDown(projectilePosition, GameManager.Instance.GetTrackedID(true));
		prj.FireShot();
	}

	public void RemoteLightningStrike(Vector3 a_Position, string a_TrackedID)
	{
		Projectile prj = Instantiate(m_LightningProjectile);
		prj.transform.position = a_Position;
		prj.m_Creator = m_Creator;
		// Only remote strikes are marked pending completion.
		prj.m_PendingCompletion = true;
		prj.CalculateFlightArcStraightDown(a_Position, a_TrackedID);
		prj.FireShot();
	}
}
