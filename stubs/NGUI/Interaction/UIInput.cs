// Stand-in for NGUI's UIInput: an editable text field keeping its value, selection and onChange list.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A text field: its value is shown on its label.</summary>
public class UIInput : UIWidgetContainer
{
	/// <summary>The field whose onChange list is running.</summary>
	public static UIInput current;

	/// <summary>The label showing the text.</summary>
	public UILabel label;
	/// <summary>Text colour while editing.</summary>
	public Color activeTextColor = Color.white;
	/// <summary>Caret colour.</summary>
	public Color caretColor = new Color(1f, 1f, 1f, 0.8f);
	/// <summary>Selected text highlight colour.</summary>
	public Color selectionColor = new Color(1f, 223f / 255f, 141f / 255f, 0.5f);
	/// <summary>Run when the text changes.</summary>
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string m_Value = "";

	/// <summary>The text; setting it updates the label and runs onChange.</summary>
	public string value
	{
		get { return m_Value; }
		set
		{
			value = value ?? "";
			if (m_Value == value)
			{
				return;
			}
			m_Value = value;
			if (label != null)
			{
				label.text = value;
			}
			if (current == null)
			{
				current = this;
				try
				{
					EventDelegate.Execute(onChange);
				}
				finally
				{
					current = null;
				}
			}
		}
	}

	/// <summary>Whether the field has the focus (is UICamera's selected object).</summary>
	public bool isSelected
	{
		get { return UICamera.selectedObject == gameObject; }
		set
		{
			if (value)
			{
				UICamera.selectedObject = gameObject;
			}
			else if (isSelected)
			{
				UICamera.selectedObject = null;
			}
		}
	}
}
