// Stand-in for the Fungus dialogue asset's DialogInput, with this game's page-turn hooks: a click or key moves the say dialog on.
using System;
using UnityEngine;

namespace Fungus
{
	/// <summary>Moves the SayDialog on this object to its next line on player input, turning a page first.</summary>
	public class DialogInput : MonoBehaviour
	{
		/// <summary>Asked before a page turn; when it answers false the input is ignored. Null allows every turn.</summary>
		public static Func<bool> CanTurnPageFunc;

		/// <summary>Frames between the start of a page turn and the next line.</summary>
		public static int m_NumFramesDelayAfterPageTurn;

		/// <summary>Raised when a page turn starts.</summary>
		public static event Action OnPageStartsTurning;

		private int m_FramesLeft = -1;

		private void Update()
		{
			SayDialog l_Dialog = GetComponent<SayDialog>();
			if (m_FramesLeft >= 0)
			{
				if (m_FramesLeft-- == 0 && l_Dialog != null)
				{
					l_Dialog.Continue();
				}
				return;
			}
			if (l_Dialog == null || !l_Dialog.m_WaitingForInput)
			{
				return;
			}
			if (!Input.GetMouseButtonDown(0) && !Input.GetKeyDown(KeyCode.Space) && !Input.GetKeyDown(KeyCode.Return))
			{
				return;
			}
			if (CanTurnPageFunc != null && !CanTurnPageFunc())
			{
				return;
			}
			if (OnPageStartsTurning != null)
			{
				OnPageStartsTurning();
			}
			m_FramesLeft = m_NumFramesDelayAfterPageTurn;
		}
	}
}
