// Stand-in for the Fungus dialogue asset's Flowchart: receives the game's Fungus messages; it holds no blocks to run.
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
	/// <summary>A dialogue flowchart that keeps the messages sent to it.</summary>
	public class Flowchart : MonoBehaviour
	{
		/// <summary>The messages received, oldest first (the blocks they would start are not part of this build).</summary>
		public List<string> m_ReceivedMessages = new List<string>();

		/// <summary>Sends a_MessageName to every live flowchart.</summary>
		public static void BroadcastFungusMessage(string a_MessageName)
		{
			foreach (Flowchart l_Flowchart in Object.FindObjectsOfType<Flowchart>())
			{
				l_Flowchart.m_ReceivedMessages.Add(a_MessageName);
			}
		}
	}
}
