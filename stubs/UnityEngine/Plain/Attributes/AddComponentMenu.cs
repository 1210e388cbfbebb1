// Stand-in for Unity's UnityEngine.AddComponentMenu (engine host): an editor menu path; kept only.
using System;

namespace UnityEngine
{
	/// <summary>Where a component stands in the editor's Add Component menu.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		/// <summary>The menu path.</summary>
		public readonly string componentMenu;

		/// <summary>Makes an entry.</summary>
		public AddComponentMenu(string a_MenuName) { componentMenu = a_MenuName; }
	}
}
