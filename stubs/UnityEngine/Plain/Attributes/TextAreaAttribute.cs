// Stand-in for Unity's UnityEngine.TextAreaAttribute (engine host): an editor hint; kept only.
using System;

namespace UnityEngine
{
	/// <summary>Shows a string field as a text area in the editor.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TextAreaAttribute : Attribute
	{
	}
}
