/*
 * Moves its object vertically onto the terrain height at its x and z position, using the
 * EnvironmentManager, and leaves x and z unchanged.
 */
using System;
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
public class DemoFortSnapToGround : MonoBehaviour
{
    protected void Start()
    {
        EnvironmentManager.Instance.FireOnInitialisedOrNow(new Action(this.SnapToGround));
    }

    private void SnapToGround()
    {
        Vector3 position = base.transform.position;
        // transform.position returns a Vector3 by value, so the new height is written into a copy
        // and then assigned back.
        position.y = EnvironmentManager.Instance.GetHeightPosition(base.transform.position.x, base.transform.position.z, true);
        base.transform.position = position;
    }

    public DemoFortSnapToGround()
    {
    }
}
#pragma warning restore 168
#pragma warning restore 219
