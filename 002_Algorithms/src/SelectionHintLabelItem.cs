/*
 * Holds the text for one hint and asks its serialized manager, passing itself, to show or hide the
 * shared label.
 */
using UnityEngine;

public class SelectionHintLabelItem : MonoBehaviour
{
	[SerializeField]
	private SelectionHintLabelManager m_SelectionHintLabelManager;

	[SerializeField]
	private string m_TextToDisplay;
		
	public string TextToDisplay
	{
		get{return m_TextToDisplay;}
	}
	
	public void ShowHintText()
	{
		m_SelectionHintLabelManager.ShowSelectionHintLabel(this);
	}
	
	public void HideHintText()
	{
		m_SelectionHintLabelManager.HideSelectionHintLabel(this);
	}

}
