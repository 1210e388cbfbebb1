/*
 * Boss shot preference that adds a serialized rapid-fire flag, exposed read-only.
 */
using UnityEngine;

public class AIShotPrefBoss : AIShotPref
{
	[SerializeField]
	private bool m_IsRapidFire;

	public bool IsRapidFire
	{
		get{return m_IsRapidFire;}
	}
}
