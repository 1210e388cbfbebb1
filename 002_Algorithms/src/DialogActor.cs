/*
 * Holds an actor's dialog texture and its facing, which defaults to right.
 */
using UnityEngine;

public class DialogActor : MonoBehaviour
{
    public UITexture m_ActorModel;
    public bool m_LookRight = true;
}
