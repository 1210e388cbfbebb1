// Stand-in for NGUI's UIWidgetContainer: the empty base of NGUI's interactive components.
using UnityEngine;

/// <summary>Base of NGUI's interactive components.</summary>
public abstract class UIWidgetContainer : MonoBehaviour
{
}
