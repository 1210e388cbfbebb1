/*
 * MonoBehaviour that holds a team's players in a list that starts empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class Team : MonoBehaviour
{
	public List<Player> m_Players = new List<Player>();
}
