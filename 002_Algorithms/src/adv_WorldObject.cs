/*
 * An empty abstract component that the NPC world object derives from.
 */
using UnityEngine;

public abstract class adv_WorldObject : MonoBehaviour 
{
}
