// Stand-in for the Modular Water asset's ModularWater: keeps its settings; no water is drawn.
using UnityEngine;

/// <summary>A water surface.</summary>
public class ModularWater : MonoBehaviour
{
	/// <summary>True when the water needs the camera depth texture.</summary>
	public bool enableDepth;
}
