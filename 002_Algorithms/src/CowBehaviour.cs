/*
 * Empty component: Start and Update do nothing, so attaching it adds no behaviour.
 */
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
public class CowBehaviour : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }

    public CowBehaviour()
    {
    }
}
#pragma warning restore 168
#pragma warning restore 219
