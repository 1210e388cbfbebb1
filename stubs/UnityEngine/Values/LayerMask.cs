// Stand-in for Unity's UnityEngine.LayerMask (engine host): a fixed layer table (Unity's built-ins plus the game's names).
using System;

namespace UnityEngine
{
	/// <summary>A bit mask of layers, as Unity's LayerMask.</summary>
	[Serializable]
	public struct LayerMask
	{
		// Built-in layers at Unity's indices. The game's own layers: "Ground" is 15 (the code casts rays
		// on 1 << 15 for the ground); the player camera layers and the illegal-placement layer take free slots.
		static readonly string[] s_names =
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"", "", "", "", "", "", "", "Ground",
			"", "", "", "", "SIEGECOM_PLAYER_1", "SIEGECOM_PLAYER_2", "SIEGECOM_PLAYER_3", "SIEGECOM_PLAYER_4",
			"SIEGECOM_IllegalBuildPlacement", "", "", "", "", "", "", ""
		};

		int m_Mask;

		/// <summary>The mask bits.</summary>
		public int value { get { return m_Mask; } set { m_Mask = value; } }

		/// <summary>As int.</summary>
		public static implicit operator int(LayerMask a_m) { return a_m.m_Mask; }
		/// <summary>From int.</summary>
		public static implicit operator LayerMask(int a_i) { LayerMask l_m; l_m.m_Mask = a_i; return l_m; }

		/// <summary>Layer index of a name, -1 when unknown.</summary>
		public static int NameToLayer(string a_name) { return string.IsNullOrEmpty(a_name) ? -1 : Array.IndexOf(s_names, a_name); }
		/// <summary>Name of a layer index ("" when unnamed).</summary>
		public static string LayerToName(int a_layer) { return a_layer >= 0 && a_layer < 32 ? s_names[a_layer] : ""; }
	}
}
