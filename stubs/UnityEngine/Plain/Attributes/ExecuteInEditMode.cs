// Stand-in for Unity's UnityEngine.ExecuteInEditMode (engine host): an editor hint; kept only.
using System;

namespace UnityEngine
{
	/// <summary>Runs a behaviour in the editor too.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
