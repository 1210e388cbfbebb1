// Stand-in for NGUI's UICamera: the UI event hub (selection, control scheme, notifications, key navigation); no raycasts.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// NGUI's event system. This stand-in keeps the selected object and the control scheme, sends the
/// UI messages (Notify), and turns arrow keys, Tab, Escape and Return into OnKey messages to the
/// selected object (Return also presses and clicks it), as a pad's A button and its "Vertical" and
/// "Horizontal" axes do (NGUI's controller input). Pointer events are not raycast here:
/// nothing answers a physics query.
/// </summary>
public class UICamera : MonoBehaviour
{
	/// <summary>The kind of input that drives the UI.</summary>
	public enum ControlScheme
	{
		Mouse,
		Touch,
		Controller,
	}

	/// <summary>One pointer (mouse button or touch) and the objects it is over and pressed on.</summary>
	public class MouseOrTouch
	{
		/// <summary>The object under the pointer.</summary>
		public GameObject current;
		/// <summary>The object the pointer went down on.</summary>
		public GameObject pressed;
	}

	/// <summary>Enabled UI cameras; the first one processes the keys.</summary>
	public static readonly List<UICamera> list = new List<UICamera>();

	/// <summary>The scheme of the last input.</summary>
	public static ControlScheme currentScheme = ControlScheme.Mouse;

	/// <summary>The pointer of the event being handled.</summary>
	public static MouseOrTouch currentTouch;

	/// <summary>
	/// This game's NGUI addition: whether the controller check for tower selection runs. Set by the
	/// book overlay; no input here reads it.
	/// </summary>
	public static bool m_ControllerCheckForTowerSelect = true;

	static GameObject m_Selected;
	static int m_Notifying;

	/// <summary>
	/// The object with the keyboard/controller focus. Changing it sends OnSelect(false) to the old
	/// object and OnSelect(true) to the new one.
	/// </summary>
	public static GameObject selectedObject
	{
		get
		{
			// A destroyed object compares equal to null: forget it.
			if (m_Selected == null)
			{
				m_Selected = null;
			}
			return m_Selected;
		}
		set
		{
			if (m_Selected == value)
			{
				return;
			}
			GameObject _Old = m_Selected;
			m_Selected = value;
			if (_Old != null)
			{
				Notify(_Old, "OnSelect", false);
			}
			if (value != null && m_Selected == value)
			{
				Notify(value, "OnSelect", true);
			}
		}
	}

	/// <summary>
	/// Sends a_FuncName(a_Param) to every component of a_GameObject when it is active, like NGUI.
	/// a_Forced is this game's extra flag; with no generic event handler here it changes nothing.
	/// </summary>
	public static void Notify(GameObject a_GameObject, string a_FuncName, object a_Param, bool a_Forced = false)
	{
		if (m_Notifying > 10 || !NGUITools.GetActive(a_GameObject))
		{
			return;
		}
		++m_Notifying;
		try
		{
			a_GameObject.SendMessage(a_FuncName, a_Param, SendMessageOptions.DontRequireReceiver);
		}
		finally
		{
			--m_Notifying;
		}
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	/// <summary>The first enabled UI camera turns navigation keys into UI messages.</summary>
	void Update()
	{
		if (list.Count == 0 || list[0] != this)
		{
			return;
		}
		bool _Submit = Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.JoystickButton0);
		for (KeyCode _Pad = KeyCode.Joystick1Button0; _Pad <= KeyCode.Joystick8Button0; _Pad += 20)
		{
			_Submit |= Input.GetKeyDown(_Pad);
		}
		if (_Submit)
		{
			currentScheme = ControlScheme.Controller;
			GameObject _GO = selectedObject;
			if (_GO != null)
			{
				Notify(_GO, "OnKey", KeyCode.Return);
				Notify(_GO, "OnPress", true);
				Notify(_GO, "OnPress", false);
				Notify(_GO, "OnClick", null);
			}
		}
		KeyCode[] _Keys = { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.Tab, KeyCode.Escape };
		foreach (KeyCode _Key in _Keys)
		{
			if (Input.GetKeyDown(_Key))
			{
				currentScheme = ControlScheme.Controller;
				Notify(selectedObject, "OnKey", _Key);
			}
		}
		// A pad's stick or d-pad (the "Vertical" and "Horizontal" axes) past half way sends the arrow key once.
		m_Vertical = AxisKey("Vertical", m_Vertical, KeyCode.UpArrow, KeyCode.DownArrow);
		m_Horizontal = AxisKey("Horizontal", m_Horizontal, KeyCode.RightArrow, KeyCode.LeftArrow);
	}

	float m_Vertical;
	float m_Horizontal;

	/// <summary>Sends a_Plus or a_Minus as OnKey when the axis a_Axis crosses half way from a_Last; returns its value.</summary>
	float AxisKey(string a_Axis, float a_Last, KeyCode a_Plus, KeyCode a_Minus)
	{
		float _Value = Input.GetAxis(a_Axis);
		if ((_Value > 0.5f && a_Last <= 0.5f) || (_Value < -0.5f && a_Last >= -0.5f))
		{
			currentScheme = ControlScheme.Controller;
			Notify(selectedObject, "OnKey", _Value > 0f ? a_Plus : a_Minus);
		}
		return _Value;
	}
}
