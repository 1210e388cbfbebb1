// Stand-in for Unity's UnityEngine.HideInInspector (engine host): an editor hint; kept only.
using System;

namespace UnityEngine
{
	/// <summary>Hides a field in the editor.</summary>
	public sealed class HideInInspector : Attribute
	{
	}
}
