// Stand-in for the Fungus dialogue asset's WriterAudio, with this game's voice-over volume setting.
using UnityEngine;

namespace Fungus
{
	/// <summary>The sound of the dialogue writer.</summary>
	public class WriterAudio : MonoBehaviour
	{
		/// <summary>Voice-over volume chosen by the player.</summary>
		public static float userVOVolume = 1f;
	}
}
