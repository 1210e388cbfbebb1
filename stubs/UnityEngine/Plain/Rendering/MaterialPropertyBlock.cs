// Stand-in for Unity's UnityEngine.MaterialPropertyBlock (engine host): per-renderer overrides kept in a dictionary.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Property overrides for one renderer.</summary>
	public sealed class MaterialPropertyBlock
	{
		private readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();

		/// <summary>Sets a texture by property id.</summary>
		public void SetTexture(int a_ID, Texture a_Value) { m_Values[a_ID] = a_Value; }
	}
}
