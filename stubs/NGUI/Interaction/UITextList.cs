// Stand-in for NGUI's UITextList: a capped list of paragraphs shown on a label.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A chat-style list of paragraphs shown on a label, oldest first.</summary>
public class UITextList : MonoBehaviour
{
	/// <summary>The label showing the paragraphs.</summary>
	public UILabel textLabel;
	/// <summary>Most paragraphs kept (NGUI's default history).</summary>
	const int PARAGRAPH_HISTORY = 100;

	readonly List<string> m_Paragraphs = new List<string>();

	/// <summary>Adds a paragraph, dropping the oldest past the history size.</summary>
	public void Add(string a_Text)
	{
		m_Paragraphs.Add(a_Text ?? "");
		while (m_Paragraphs.Count > PARAGRAPH_HISTORY)
		{
			m_Paragraphs.RemoveAt(0);
		}
		if (textLabel != null)
		{
			textLabel.text = string.Join("\n", m_Paragraphs);
		}
	}
}
