// Stand-in for the Fungus dialogue asset's SayDialog: keeps the line said and reports when it is done; nothing is drawn.
using System;
using UnityEngine;

namespace Fungus
{
	/// <summary>The dialog box that says the lines.</summary>
	public class SayDialog : MonoBehaviour
	{
		/// <summary>The text shown now.</summary>
		public string m_StoryText = string.Empty;

		/// <summary>True while the line shown waits for the player to move on (see DialogInput).</summary>
		public bool m_WaitingForInput;

		private bool m_FadeWhenDone;
		private Action m_OnComplete;

		/// <summary>Unity start.</summary>
		protected virtual void Start()
		{
		}

		/// <summary>
		/// Shows a_Text (after the text shown, unless a_ClearPrevious). Without a_WaitForInput the line is done at
		/// once; else when the player moves on. When done: OnSaysFinished if a_FadeWhenDone (the last line of a
		/// conversation), then a_OnComplete.
		/// </summary>
		public virtual void Say(string a_Text, bool a_ClearPrevious, bool a_WaitForInput, bool a_FadeWhenDone, AudioClip a_VoiceOverClip, Action a_OnComplete)
		{
			m_StoryText = a_ClearPrevious ? a_Text : m_StoryText + a_Text;
			m_FadeWhenDone = a_FadeWhenDone;
			m_OnComplete = a_OnComplete;
			m_WaitingForInput = a_WaitForInput;
			if (!a_WaitForInput)
			{
				FinishLine();
			}
		}

		/// <summary>Sets the speaking character (not kept: nothing is drawn).</summary>
		public virtual void SetCharacter(Character a_Character, Flowchart a_Flowchart)
		{
		}

		/// <summary>Ends the line that waits for input.</summary>
		public void Continue()
		{
			if (m_WaitingForInput)
			{
				FinishLine();
			}
		}

		/// <summary>Called when the last line of a conversation is done.</summary>
		protected virtual void OnSaysFinished()
		{
		}

		private void FinishLine()
		{
			m_WaitingForInput = false;
			if (m_FadeWhenDone)
			{
				OnSaysFinished();
			}
			Action l_OnComplete = m_OnComplete;
			m_OnComplete = null;
			if (l_OnComplete != null)
			{
				l_OnComplete();
			}
		}
	}
}
