// Stand-in for the Easy Decal asset's ch.sycoforge.Decal.EasyDecal: keeps its settings; no decal mesh is built.
using UnityEngine;

namespace ch.sycoforge.Decal
{
	/// <summary>A projected decal.</summary>
	public class EasyDecal : MonoBehaviour
	{
		/// <summary>True when the decal is baked into a fixed mesh.</summary>
		public bool Baked { get; set; }
	}
}
