using UnityEngine;

/// <summary>
/// Points back to the owning ragdoll.
/// </summary>
public class RagdollUnitBody : MonoBehaviour
{
    //the head talks to the body, the body wants to know when the head has been fired, so it knows...maybe not in an android sense, but sorta
    public RagdollUnit m_RagDoll;
}
