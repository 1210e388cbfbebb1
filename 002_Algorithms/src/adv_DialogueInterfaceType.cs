/*
 * Abstract empty MonoBehaviour base with no members of its own.
 */
using UnityEngine;

public abstract class adv_DialogueInterfaceType : MonoBehaviour
{

}
