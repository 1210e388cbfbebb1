// Stand-in for NGUI's UIInput: an editable text field keeping its value, selection and event lists.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A text field: its value is shown on its label; Submit runs onSubmit.</summary>
public class UIInput : UIWidgetContainer
{
	/// <summary>The field whose event list is running.</summary>
	public static UIInput current;

	/// <summary>The label showing the text.</summary>
	public UILabel label;
	/// <summary>Text colour while editing.</summary>
	public Color activeTextColor = Color.white;
	/// <summary>Caret colour.</summary>
	public Color caretColor = new Color(1f, 1f, 1f, 0.8f);
	/// <summary>Selected text highlight colour.</summary>
	public Color selectionColor = new Color(1f, 223f / 255f, 141f / 255f, 0.5f);
	/// <summary>Run when the text is submitted.</summary>
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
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
			Run(onChange);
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

	/// <summary>Submits the text: runs onSubmit when the field is active.</summary>
	public void Submit()
	{
		if (NGUITools.GetActive(this))
		{
			Run(onSubmit);
		}
	}

	void Run(List<EventDelegate> a_List)
	{
		if (current != null)
		{
			return;
		}
		current = this;
		try
		{
			EventDelegate.Execute(a_List);
		}
		finally
		{
			current = null;
		}
	}

	/// <summary>NGUI message: Return submits while the field has the focus.</summary>
	void OnKey(KeyCode a_Key)
	{
		if (a_Key == KeyCode.Return || a_Key == KeyCode.KeypadEnter)
		{
			Submit();
		}
	}
}
