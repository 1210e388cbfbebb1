// Stand-in for the Fungus dialogue asset's Flowchart: receives the game's Fungus messages; each runs one block that says
// the message's line (its name) on the flowchart's say dialog, waiting for the player, then the block's end actions.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Fungus
{
	/// <summary>A dialogue flowchart that says the messages sent to it.</summary>
	public class Flowchart : MonoBehaviour
	{
		/// <summary>The say dialog that the blocks' Say commands use (none: the messages are not said).</summary>
		public SayDialog m_SayDialog;

		/// <summary>Each message's block end: the actions (as an Invoke Method command holds) run once its line is finished.</summary>
		public Dictionary<string, UnityEvent> m_BlockEnds = new Dictionary<string, UnityEvent>();

		/// <summary>Sends a_MessageName to every live flowchart.</summary>
		public static void BroadcastFungusMessage(string a_MessageName)
		{
			foreach (Flowchart l_Flowchart in Object.FindObjectsOfType<Flowchart>())
			{
				if (l_Flowchart.m_SayDialog != null)
				{
					l_Flowchart.m_SayDialog.gameObject.SetActive(true);
					UnityEvent l_End;
					l_Flowchart.m_BlockEnds.TryGetValue(a_MessageName, out l_End);
					l_Flowchart.m_SayDialog.Say(a_MessageName, true, true, true, null, l_End == null ? null : (System.Action)l_End.Invoke);
				}
			}
		}
	}
}
