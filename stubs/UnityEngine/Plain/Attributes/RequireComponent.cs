// Stand-in for Unity's UnityEngine.RequireComponent (engine host): the components a component needs beside it.
using System;

namespace UnityEngine
{
	/// <summary>Names components that must sit on the same GameObject.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>The needed type.</summary>
		public Type m_Type0;

		/// <summary>Needs one type.</summary>
		public RequireComponent(Type a_Type) { m_Type0 = a_Type; }
	}
}
