// Stand-in for Unity's UnityEngine.RequireComponent (engine host): the components a component needs beside it.
using System;

namespace UnityEngine
{
	/// <summary>Names components that must sit on the same GameObject.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>First needed type.</summary>
		public Type m_Type0;
		/// <summary>Second needed type.</summary>
		public Type m_Type1;
		/// <summary>Third needed type.</summary>
		public Type m_Type2;

		/// <summary>Needs one type.</summary>
		public RequireComponent(Type a_Type) { m_Type0 = a_Type; }
		/// <summary>Needs two types.</summary>
		public RequireComponent(Type a_Type0, Type a_Type1) { m_Type0 = a_Type0; m_Type1 = a_Type1; }
		/// <summary>Needs three types.</summary>
		public RequireComponent(Type a_Type0, Type a_Type1, Type a_Type2) { m_Type0 = a_Type0; m_Type1 = a_Type1; m_Type2 = a_Type2; }
	}
}
