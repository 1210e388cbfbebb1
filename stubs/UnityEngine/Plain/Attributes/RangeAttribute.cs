// Stand-in for Unity's UnityEngine.RangeAttribute (engine host): an editor slider range; kept only.
using System;

namespace UnityEngine
{
	/// <summary>The editor range of a number field.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		/// <summary>Lowest value.</summary>
		public readonly float min;
		/// <summary>Highest value.</summary>
		public readonly float max;

		/// <summary>Makes a range.</summary>
		public RangeAttribute(float a_Min, float a_Max) { min = a_Min; max = a_Max; }
	}
}
