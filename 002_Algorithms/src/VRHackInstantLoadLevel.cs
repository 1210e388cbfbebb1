/*
 * Serializes a preset reference, but the Start coroutine ends at once with yield break and does
 * nothing else.
 */
using System.Collections;
using UnityEngine;

public class VRHackInstantLoadLevel : MonoBehaviour
{
    [SerializeField]
    private PresetHelper m_PresetToLoad;

    // Use this for initialization
    IEnumerator Start ()
    {
        yield break;
	}
}
