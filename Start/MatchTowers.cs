// The towers that the keeps' builder shots raise on MP_1, as their prefabs hold them: the trebuchet with its launcher,
// mining the resource field it stands on.
using UnityEngine;

/// <summary>
/// Completes the built towers' prefabs and the keeps' tower catalogue (the build menu offers each keep's shots).
/// </summary>
public static class MatchTowers
{
	/// <summary>Gives each keep's trebuchet its launcher (the keep's shot) and lets it mine gold and gems.</summary>
	public static void Build()
	{
		foreach (GameObject l_Keep in new[] { MatchPrefabs.m_HumanKeep, MatchPrefabs.m_LizardKeep })
		{
			TowerNode_Flinger l_KeepFlinger = l_Keep.GetComponent<TowerNode_Flinger>();
			TowerNode_Building l_Trebuchet = l_KeepFlinger.m_ThingsToFling[1].m_BuilderEffect.m_TowerToBuildPrefab;
			l_Trebuchet.m_canMineGold = true;
			l_Trebuchet.m_canMineGems = true;
			l_Trebuchet.m_TowerNodeFlinger = Flinger(l_Trebuchet.gameObject, l_KeepFlinger.m_ThingsToFling[0]);
			l_KeepFlinger.m_ThingsToFling = new Projectile[] { l_KeepFlinger.m_ThingsToFling[0], l_KeepFlinger.m_ThingsToFling[1], MatchUnits.Barracks(l_Trebuchet.m_RaceType) };
		}
	}

	/// <summary>A launcher on a tower prefab that flings the given shots from a muzzle 3 m up.</summary>
	static TowerNode_Flinger Flinger(GameObject a_Tower, params Projectile[] a_Shots)
	{
		Transform l_Muzzle = Scenes.Child(a_Tower, "Muzzle").transform;
		l_Muzzle.localPosition = new Vector3(0f, 3f, 0f);
		TowerNode_Flinger l_Flinger = a_Tower.AddComponent<TowerNode_Flinger>();
		l_Flinger.m_ProjectileEmissionLocator = l_Muzzle;
		l_Flinger.m_ProjectileRange = MatchPrefabs.RANGE;
		l_Flinger.m_ProjectileSpeed = 45f;
		l_Flinger.m_ThingsToFling = a_Shots;
		return l_Flinger;
	}
}
