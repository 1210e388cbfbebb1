// Stand-in for NGUI's UIButtonColor: tints the target widget by hover/press/disabled state (instantly).
using UnityEngine;

/// <summary>Changes the target widget's colour as the pointer hovers over or presses the object.</summary>
public class UIButtonColor : UIWidgetContainer
{
	/// <summary>The state of the button.</summary>
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	/// <summary>The object whose widget is tinted (this object when unset).</summary>
	public GameObject tweenTarget;
	/// <summary>Colour while hovered.</summary>
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	/// <summary>Colour while pressed.</summary>
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	/// <summary>Colour while disabled.</summary>
	public Color disabledColor = Color.grey;

	protected State m_State = State.Normal;
	Color m_DefaultColor = Color.white;
	bool m_InitDone;
	bool m_Hovered;

	/// <summary>The normal colour (the target widget's colour when first read).</summary>
	public Color defaultColor
	{
		get
		{
			Init();
			return m_DefaultColor;
		}
		set
		{
			Init();
			m_DefaultColor = value;
			ApplyColor();
		}
	}

	/// <summary>The current state.</summary>
	public State state { get { return m_State; } }

	/// <summary>Whether the button reacts; here, whether the component is enabled.</summary>
	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	void Init()
	{
		if (m_InitDone)
		{
			return;
		}
		m_InitDone = true;
		if (tweenTarget == null)
		{
			tweenTarget = gameObject;
		}
		UIWidget _Widget = tweenTarget.GetComponent<UIWidget>();
		if (_Widget != null)
		{
			m_DefaultColor = _Widget.color;
		}
	}

	protected virtual void Awake()
	{
		Init();
	}

	/// <summary>Sets the state and tints the target widget with its colour.</summary>
	public virtual void SetState(State a_State, bool a_Instant)
	{
		Init();
		m_State = a_State;
		ApplyColor();
	}

	void ApplyColor()
	{
		UIWidget _Widget = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
		if (_Widget == null)
		{
			return;
		}
		switch (m_State)
		{
			case State.Hover: _Widget.color = hover; break;
			case State.Pressed: _Widget.color = pressed; break;
			case State.Disabled: _Widget.color = disabledColor; break;
			default: _Widget.color = m_DefaultColor; break;
		}
	}

	/// <summary>NGUI message: the pointer moved over or off the object.</summary>
	protected virtual void OnHover(bool a_IsOver)
	{
		m_Hovered = a_IsOver;
		if (isEnabled)
		{
			SetState(a_IsOver ? State.Hover : State.Normal, false);
		}
	}

	/// <summary>NGUI message: the pointer went down or up on the object.</summary>
	protected virtual void OnPress(bool a_IsPressed)
	{
		if (isEnabled)
		{
			SetState(a_IsPressed ? State.Pressed : (m_Hovered ? State.Hover : State.Normal), false);
		}
	}
}
