/*
 * Empty component whose only member is a public parameterless constructor.
 */
using UnityEngine;

public class UAIntegration_VR : MonoBehaviour
{
    public UAIntegration_VR() {}
}
