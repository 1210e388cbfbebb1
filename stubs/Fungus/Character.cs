// Stand-in for the Fungus dialogue asset's Character: a speaker.
using UnityEngine;

namespace Fungus
{
	/// <summary>A speaker in a dialogue.</summary>
	public class Character : MonoBehaviour
	{
		/// <summary>The name shown for the speaker.</summary>
		public string nameText;
	}
}
