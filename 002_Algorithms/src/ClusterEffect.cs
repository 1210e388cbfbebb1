/*
 * Projectile that splits at the peak of its arc into m_NumberOfClusters child projectiles, each
 * with its own path and shot ID. Children report back through ClusterChildLanded. CheckChildren
 * then waits on a persistent object until every child has reported, records one statistic for the
 * whole shot, and destroys this parent. The spread of speed and angle is derived from the shot's
 * random seed, so the same seed gives the same split.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClusterEffect : Projectile_Base
{
	public GameObject m_PreClusterSplitGO;

	public GameObject m_PostClusterSplitGO;

	public GameObject m_SplitEffectPrefab;

	public GameObject m_ClusterChild;

	public GameObject m_ExplodePrefab;

	public float m_AngleDeviance = 15f;

	public float m_ClusterChildDamage;

	public int m_NumberOfClusters = 2;

	public float m_ClusterStrengthRange = 5f;

	protected float m_ChildMessagesReceived;

	protected bool m_ChildrenSucceeded;

	private static int m_ClusterLocalIDCounter;

	protected override void HandlePeakReached(Vector3 a_PathPoint)
	{
		if (m_SplitEffectPrefab != null)
		{
			UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(m_SplitEffectPrefab, m_Transform.position, Quaternion.identity), 5f);
		}
		if (!GameManager.Instance.IsOnlineGame)
		{
			List<string> list = new List<string>();
			for (int i = 0; i < m_NumberOfClusters; i++)
			{
				list.Add(GameManager.Instance.GetTrackedID());
			}
			ForceSplit(a_PathPoint, list);
		}
		else
		{
			// Online child IDs depend only on the parent's shot ID and the child index, e.g.
			// "abc#0" and "abc#1".
			List<string> list2 = new List<string>();
			for (int j = 0; j < m_NumberOfClusters; j++)
			{
				m_ClusterLocalIDCounter++;
				list2.Add(m_MyProjectile.m_ShotID + "#" + j);
			}
			ForceSplit(a_PathPoint, list2);
		}
		// Swaps from the unsplit visual to the split one.
		m_PreClusterSplitGO.SetActive(false);
		m_PostClusterSplitGO.SetActive(true);
		base.HandlePeakReached(a_PathPoint);
	}

	private float DeterministicRandom(int a_Seed, float a_Range)
	{
		// Both operands are promoted to float. For an XOR result of 17 and a range of 10, this
		// returns 7.
		float num = ((a_Seed ^ 66554367) % a_Range);
		return num;
	}

	/// <summary>
	/// Fires each child, with speed and heading offsets taken from DeterministicRandom. Speed is
	/// the parent's XVelocity plus an offset in about ±m_ClusterStrengthRange, and never drops
	/// below half the parent's speed. The angle offset is multiplied by num, which alternates sign,
	/// and by num2, which grows by one after every two children. With 4 children, the multipliers
	/// are +1, -1, +2, -2, so each pair mirrors and later pairs spread wider.
	/// </summary>
	public void ForceSplit(Vector3 a_PathPoint, List<string> a_ShotIDList)
	{
		int num = 1;
		int num2 = 1;
		int num3 = 0;
		m_ChildMessagesReceived = 0f;
		m_ChildrenSucceeded = false;
		for (int i = 0; i < m_NumberOfClusters; i++)
		{
			num3++;
			GameObject gameObject = UnityEngine.Object.Instantiate(m_ClusterChild, a_PathPoint, m_Transform.rotation) as GameObject;
			Projectile_Base component = gameObject.GetComponent<Projectile_Base>();
			Projectile component2 = gameObject.GetComponent<Projectile>();
			component.m_Damage = m_ClusterChildDamage;
			component.m_ClusterParent = this;
			component2.m_Creator = m_MyProjectile.m_Creator;
			component2.CalculateClusterPath(Mathf.Max(DeterministicRandom(m_MyProjectile.m_RandSeed * (i * 23), m_ClusterStrengthRange * 2f) - m_ClusterStrengthRange + m_MyProjectile.XVelocity, m_MyProjectile.XVelocity / 2f), m_MyProjectile.m_ShotDirection + (DeterministicRandom(m_MyProjectile.m_RandSeed * (i * 13), m_AngleDeviance * 2f) - m_AngleDeviance) * num * num2, a_PathPoint, a_ShotIDList[i]);
			component2.FireShot();
			num *= -1;
			// Shot actions already queued for this child's ID are run right away and removed.
			// Destroy requests are deferred until the child completes.
			for (int j = 0; j < TranslationGameplay.m_ShotActionList.Count; j++)
			{
				if (TranslationGameplay.m_ShotActionList[j].m_ProjectileID == component2.m_ShotID)
				{
					TranslationGameplay.m_ShotActionList[j].ProcessRequest();
				}
			}
			TranslationGameplay.m_ShotActionList.RemoveAll((ShotActionUpdate c) => c.m_ProjectileID == component2.m_ShotID);
			for (int k = 0; k < TranslationGameplay.m_DestroyPendingRequest.Count; k++)
			{
				if (TranslationGameplay.m_DestroyPendingRequest[k].m_TowerID == component2.m_ShotID)
				{
					component2.OnProjectileCompleted += TranslationGameplay.m_DestroyPendingRequest[k].ProcessRequest;
				}
			}
			TranslationGameplay.m_DestroyPendingRequest.RemoveAll((DestroyTowerRequest c) => c.m_TowerID == component2.m_ShotID);
			if (num3 == 2)
			{
				num2++;
				num3 = 0;
			}
		}
	}

	protected override void HandleProjectileFinishedFlight(Vector3 a_PathPoint, bool a_Successful, float a_Rotation, string a_RegisteredID)
	{
		if (m_ExplodePrefab != null)
		{
			UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(m_ExplodePrefab, m_Transform.position, Quaternion.identity), 5f);
		}
		base.HandleProjectileFinishedFlight(a_PathPoint, a_Successful, a_Rotation, a_RegisteredID);
	}

	/// <summary>
	/// Counts every report. Success latches, so a single successful child marks the whole group
	/// successful.
	/// </summary>
	public void ClusterChildLanded(bool a_Success)
	{
		if (!m_ChildrenSucceeded && a_Success)
		{
			m_ChildrenSucceeded = true;
		}
		m_ChildMessagesReceived += 1f;
	}

	public void CheckChildren(bool a_MyShotSucceeded)
	{
		// The coroutine runs on a persistent object rather than on this one.
		MonoBehaviourSingletonPersistent<StaticMonoBehaviourEvents>.Instance.StartCoroutine(WaitForChildren(a_MyShotSucceeded));
	}

	private IEnumerator WaitForChildren(bool a_MyShotSucceeded)
	{
		// Polls once per frame until every child has reported.
		while (m_ChildMessagesReceived < (float)m_NumberOfClusters)
		{
			yield return null;
		}
		// The shot counts as successful if the parent or any child succeeded.
		MonoBehaviourSingleton<GameStatisticsManager>.Instance.ShotFired(m_MyProjectile.m_OwnerID - 1, TowerType.eInvalid, a_MyShotSucceeded || m_ChildrenSucceeded);
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
