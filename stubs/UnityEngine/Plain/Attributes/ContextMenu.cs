// Stand-in for Unity's UnityEngine.ContextMenu (engine host): an editor menu entry; kept only.
using System;

namespace UnityEngine
{
	/// <summary>Adds a method to the editor's context menu.</summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		/// <summary>The menu entry.</summary>
		public readonly string menuItem;

		/// <summary>Makes an entry.</summary>
		public ContextMenu(string a_ItemName) { menuItem = a_ItemName; }
	}
}
