/*
 * An empty component class that has no fields or methods.
 */
using UnityEngine;

public class HealthPlateManager : MonoBehaviour
{
}
