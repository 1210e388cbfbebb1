/*
 * A FlyerBehaviour also marked IMoveable, adding no behaviour of its own.
 */
using UnityEngine;

public class BlimpBehaviour : FlyerBehaviour, IMoveable
{
	public BlimpBehaviour()
	{
	}
}
