/*
 * Component whose empty Start and Update add no behaviour.
 */
using UnityEngine;

public class DamageEffect : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
