// Stand-in for Unity's UnityEngine.HideFlags (engine host): kept only.
using System;

namespace UnityEngine
{
	/// <summary>Editor visibility flags (kept only).</summary>
	[Flags]
	public enum HideFlags
	{
		None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
		DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
	}
}
