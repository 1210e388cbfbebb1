// Stand-in for NGUI's UIInput: an editable text field keeping its value, selection, onChange and onSubmit lists; a press gives it the focus, and while it has it, it takes the typed text.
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
	/// <summary>Run when Return is pressed while the field has the focus.</summary>
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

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

	/// <summary>A press on the field gives it the focus, as NGUI selects the pressed object.</summary>
	void OnPress(bool a_Pressed)
	{
		if (a_Pressed)
		{
			isSelected = true;
		}
	}

	/// <summary>While focused: the typed characters edit the text (backspace removes one), Return runs onSubmit.</summary>
	void Update()
	{
		if (!isSelected)
		{
			return;
		}
		foreach (char l_Char in Input.inputString)
		{
			if (l_Char == '\b')
			{
				value = m_Value.Length > 0 ? m_Value.Substring(0, m_Value.Length - 1) : m_Value;
			}
			else if (l_Char != '\n' && l_Char != '\r')
			{
				value = m_Value + l_Char;
			}
		}
		if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
		{
			current = this;
			try
			{
				EventDelegate.Execute(onSubmit);
			}
			finally
			{
				current = null;
			}
		}
	}
}
