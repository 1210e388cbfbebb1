/*
 * Spins this object each frame about rotateAxis in world or local space; at 45 degrees per second
 * and 60 fps, that is 0.75 degrees a frame.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    private Transform xform;
    public Vector3 rotateAxis = Vector3.up;
    public float degreesPerSecond = 45f;
    public bool worldSpace;

    void Awake()
    {
        this.xform = this.transform;
    }

    void Update()
    {
        this.xform.Rotate(this.rotateAxis,
            this.degreesPerSecond * Time.deltaTime,
            this.worldSpace ? Space.World : Space.Self);
    }
}
