/*
 * Makes a short-lived object drift upward at m_Upspeed units per second and destroys it m_Lifespan
 * seconds after Start.
 */
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
public class FloatUpAndDie : MonoBehaviour
{
    protected Transform m_Transform;

    public float m_Lifespan = 1.5f;

    public float m_Upspeed = 1.5f;

    protected void Start()
    {
        this.m_Transform = base.transform;
        UnityEngine.Object.Destroy(base.gameObject, this.m_Lifespan);
    }

    private void Update()
    {
        // Translate moves in local space by default, so "up" follows the object's own rotation.
        this.m_Transform.Translate(Vector3.up * Time.deltaTime * this.m_Upspeed);
    }
}
#pragma warning restore 168
#pragma warning restore 219
