/*
 * Shows one hint item's text on a single shared label at a time, hiding via alpha while keeping
 * the text.
 */
using UnityEngine;

public class SelectionHintLabelManager : MonoBehaviour
{

	[SerializeField]
	private UILabel m_Label;
	
	private SelectionHintLabelItem m_CurrentlySelectedItem;
	
	public void ShowSelectionHintLabel(SelectionHintLabelItem a_HintToDisplay)
	{
		if (a_HintToDisplay != null)
		{
			m_CurrentlySelectedItem = a_HintToDisplay;
			ShowLabel(m_CurrentlySelectedItem.TextToDisplay);
		}
	}
	
	public void HideSelectionHintLabel(SelectionHintLabelItem a_HintToHide)
	{
		// Hides only for the item shown last, so a stale hide from another item leaves the newer
		// hint visible.
		if(m_CurrentlySelectedItem == a_HintToHide)
		{
			HideLabel();
		}
	}

	
	private void ShowLabel (string a_TextToDisplay)
	{
		m_Label.text = a_TextToDisplay;
		m_Label.alpha = 1;
	}
	
	private void HideLabel ()
	{
		m_Label.alpha = 0;
	}
}
