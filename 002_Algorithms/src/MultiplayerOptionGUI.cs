/*
 * A left/right selector that cycles through m_Choices and shows the current one in a label. Each
 * change updates the label and activates only the child object whose index matches the selection.
 * Child settings are enabled only when the selection equals m_ChildrenSettingsEnabledIndex, and
 * ChoiceChangedEvent is raised. OnKey maps the arrow keys to the same moves, and keyboard
 * selection shows the tooltip text.
 */
using UnityEngine;

public class MultiplayerOptionGUI : MonoBehaviour
{
	public delegate void GUIChanged(MultiplayerOptionGUI m_OptionGUI);

	public event GUIChanged ChoiceChangedEvent;

	public string m_TooltipText;
	public string[] m_Choices;
	public GameObject[] m_ChildrenChoices;

	public MultiplayerOptionGUI[] m_ChildrenSettings;
	/// <summary>
	/// Selection index at which every child setting is enabled; any other selection disables them
	/// all.
	/// </summary>
	public int m_ChildrenSettingsEnabledIndex = 1;

	/// <summary>
	/// Index into m_Choices. Start and DisplayValue read it without a bounds check, so it must be
	/// in range whenever choices exist.
	/// </summary>
	public int m_CurrSelectedIndex;

	public UILabel m_TooltipLabel;
	public UILabel m_NameLabel;
	public UILabel m_ChoiceLabel;

	public UIWidget m_LeftArrow;
	public UIWidget m_RightArrow;

	public bool m_IsEnabled = true;

	void Start()
	{
		if (m_ChoiceLabel != null && m_Choices.Length > 0)
		{
			m_ChoiceLabel.text = m_Choices[m_CurrSelectedIndex];
		}

		ToggleEnable(m_IsEnabled);

		RecheckChildren();

        UIWidgetKeyboardControls l_KeyboardControl = GetComponentInChildren<UIWidgetKeyboardControls>();
        if (l_KeyboardControl != null)
            l_KeyboardControl.onSelected.Add(new EventDelegate(this, "OnSelected"));
	}

	void OnKey(KeyCode key)
	{
		switch (key)
		{
			case KeyCode.LeftArrow:
				{
					MoveLeft();
					break;
				}
			case KeyCode.RightArrow:
				{
					MoveRight();
					break;
				}
			default:
				break;
		}
	}

	public void OnSelected()
	{
		if (m_TooltipLabel != null)
		{
			m_TooltipLabel.text = m_TooltipText;
		}
	}

	/// <summary>
	/// Wraps backward: with three choices, index 0 becomes 2.
	/// </summary>
	public void MoveLeft()
	{
		if (m_IsEnabled && m_Choices.Length > 0)
		{
			m_CurrSelectedIndex--;
			if (m_CurrSelectedIndex < 0)
			{
				m_CurrSelectedIndex = m_Choices.Length - 1;
			}

			DisplayValue();
			RecheckChildren();
            // Raising an event with no subscribers throws a NullReferenceException. The empty
            // catch swallows that and any exception a subscriber throws.
            try
            {
                ChoiceChangedEvent(this);
            }
            catch { }
		}
	}

	public void MoveRight()
	{
		if (m_IsEnabled && m_Choices.Length > 0)
		{
            // Wraps forward: with three choices, index 2 becomes (2+1)%3 = 0.
            m_CurrSelectedIndex = (m_CurrSelectedIndex + 1) % m_Choices.Length;

			DisplayValue();
			RecheckChildren();
            try
            {
                ChoiceChangedEvent(this);
            }
            catch { }
		}
	}

	public void DisplayValue()
	{
		if (m_ChoiceLabel != null)
		{
			m_ChoiceLabel.text = m_Choices[m_CurrSelectedIndex];
		}
	}

	public string GetCurrentlySelectedValue()
	{
		return m_Choices[m_CurrSelectedIndex];
	}

	/// <summary>
	/// Dims to 0.4 alpha when disabled. m_NameLabel has no null check, so it must be assigned. The
	/// collider follows the enabled state, so a disabled option cannot be clicked.
	/// </summary>
	public void ToggleEnable(bool a_Enable)
	{
		m_IsEnabled = a_Enable;

		SetAlpha(a_Enable ? 1.0f : 0.4f, m_NameLabel);

		if (m_ChoiceLabel != null)
			SetAlpha(a_Enable ? 1.0f : 0.4f, m_ChoiceLabel);
		if (m_LeftArrow != null)
			SetAlpha(a_Enable ? 1.0f : 0.4f, m_LeftArrow);
		if (m_RightArrow != null)
			SetAlpha(a_Enable ? 1.0f : 0.4f, m_RightArrow);

		Collider l_Collider = GetComponent<Collider>();
		if (l_Collider != null)
			l_Collider.enabled = a_Enable;
	}

	void SetAlpha(float a_Alpha, UIWidget a_Widget)
	{
		Color l_Color = a_Widget.color;
		l_Color.a = a_Alpha;
		a_Widget.color = l_Color;
	}

	/// <summary>
	/// Example: with selection 1, only m_ChildrenChoices[1] stays active. Each child setting's
	/// collider is also set directly, to the same value ToggleEnable gives it.
	/// </summary>
	void RecheckChildren()
	{
		if (m_ChildrenChoices != null && m_ChildrenChoices.Length > 0)
		{
			for (int counter = 0; counter < m_ChildrenChoices.Length; counter++)
			{
				m_ChildrenChoices[counter].SetActive(counter == m_CurrSelectedIndex);
			}
		}

		if (m_ChildrenSettings != null && m_ChildrenSettings.Length > 0)
		{
			for (int counter = 0; counter < m_ChildrenSettings.Length; counter++)
			{
				m_ChildrenSettings[counter].ToggleEnable(m_ChildrenSettingsEnabledIndex == m_CurrSelectedIndex);
				Collider l_Collider = m_ChildrenSettings[counter].GetComponent<Collider>();
				if (l_Collider != null)
					l_Collider.enabled = m_ChildrenSettingsEnabledIndex == m_CurrSelectedIndex;
			}
		}
	}
}
