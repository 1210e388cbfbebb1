/*
 * Empty component whose Start and Update do nothing, so attaching it changes no behaviour.
 */
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
public class CowFlag : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }

    public CowFlag()
    {
    }
}
#pragma warning restore 168
#pragma warning restore 219
