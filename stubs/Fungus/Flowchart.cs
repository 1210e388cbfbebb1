// Stand-in for the Fungus dialogue asset's Flowchart: receives the game's Fungus messages; each runs one block that says
// the message's line (its name) on the flowchart's say dialog, waiting for the player.
using UnityEngine;

namespace Fungus
{
	/// <summary>A dialogue flowchart that says the messages sent to it.</summary>
	public class Flowchart : MonoBehaviour
	{
		/// <summary>The say dialog that the blocks' Say commands use (none: the messages are not said).</summary>
		public SayDialog m_SayDialog;

		/// <summary>Sends a_MessageName to every live flowchart.</summary>
		public static void BroadcastFungusMessage(string a_MessageName)
		{
			foreach (Flowchart l_Flowchart in Object.FindObjectsOfType<Flowchart>())
			{
				if (l_Flowchart.m_SayDialog != null)
				{
					l_Flowchart.m_SayDialog.gameObject.SetActive(true);
					l_Flowchart.m_SayDialog.Say(a_MessageName, true, true, true, null, null);
				}
			}
		}
	}
}
