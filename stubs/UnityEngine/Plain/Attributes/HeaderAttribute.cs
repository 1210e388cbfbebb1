// Stand-in for Unity's UnityEngine.HeaderAttribute (engine host): an editor heading; kept only.
using System;

namespace UnityEngine
{
	/// <summary>An editor heading above a field.</summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		/// <summary>The heading text.</summary>
		public readonly string header;

		/// <summary>Makes a heading.</summary>
		public HeaderAttribute(string a_Header) { header = a_Header; }
	}
}
