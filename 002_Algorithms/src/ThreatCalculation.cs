/*
 * Defines a component whose per-frame Update does nothing.
 */
using UnityEngine;

public class ThreatCalculation : MonoBehaviour
{
	private void Update()
	{
	}
}
