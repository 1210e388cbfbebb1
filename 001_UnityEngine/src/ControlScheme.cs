using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named, saved set of keyboard and gamepad bindings. Action bindings are lists indexed by action
/// id (GameplayAction and MenuAction values) holding [primary, alternate]; axis bindings are keyed
/// by GameplayAxis value. A slot's primary axis is either a named real axis or a key pair, never
/// both; key pairs and joystick axes hold [positive, negative]. A new scheme holds the built-in
/// default bindings.
/// </summary>
[Serializable]
public class ControlScheme
{
	public string m_Name;
	public int m_ID;
	/// <summary>
	/// Locked scheme that cannot be deleted or rebound.
	/// </summary>
	public bool m_DevTheme;

	public List<KeyCode[]> m_InputBindings = new List<KeyCode[]>();
	public List<JoystickButton[]> m_InputBindingsJoystick = new List<JoystickButton[]>();
	public Dictionary<int, string> m_AxisBindings = new Dictionary<int, string>();
	public Dictionary<int, string> m_AxisBindingsAlt = new Dictionary<int, string>();
	public Dictionary<int, KeyCode[]> m_FakeAxisBindings = new Dictionary<int, KeyCode[]>();
	public Dictionary<int, KeyCode[]> m_FakeAxisBindingsAlt = new Dictionary<int, KeyCode[]>();
	public List<JoystickButton[]> m_AxisBindingsJoystick = new List<JoystickButton[]>();
	public Dictionary<int, JoystickButton[]> m_AxisBindingsJoystickAlt = new Dictionary<int, JoystickButton[]>();

	/// <summary>
	/// Fills the same bindings as UnityJALVIBEXInputGroup.SetDefaults. The gamepad axes in slots 1
	/// and 3 are stored negative first, because SetDefaults inverts those slots when it applies a
	/// scheme.
	/// </summary>
	public ControlScheme()
	{
		AddDefaultBind((int)GameplayAction.Pause, KeyCode.Escape, JoystickButton.B);
		AddDefaultBind((int)GameplayAction.Flashlight, KeyCode.Q, JoystickButton.X);
		AddDefaultBind((int)GameplayAction.Use, KeyCode.Space, JoystickButton.A);
		AddDefaultBind((int)GameplayAction.Reload, KeyCode.Escape, JoystickButton.B);
		AddDefaultBind((int)GameplayAction.Back, KeyCode.Z, JoystickButton.Back);
		AddDefaultBind((int)GameplayAction.Special, KeyCode.Y, JoystickButton.Y);
		AddDefaultBind((int)GameplayAction.Crouch, KeyCode.T, JoystickButton.RB);
		AddDefaultBind((int)GameplayAction.Up, KeyCode.I, JoystickButton.DpadUp);
		AddDefaultBind((int)GameplayAction.Down, KeyCode.K, JoystickButton.DpadDown);
		AddDefaultBind((int)GameplayAction.Right, KeyCode.L, JoystickButton.DpadRight);
		AddDefaultBind((int)GameplayAction.Left, KeyCode.J, JoystickButton.DpadLeft);
		AddDefaultBind((int)GameplayAction.ContextualInteract, KeyCode.V, JoystickButton.None);
		AddDefaultBind((int)MenuAction.Up, KeyCode.Alpha1, JoystickButton.None);
		AddDefaultBind((int)MenuAction.Down, KeyCode.Alpha2, JoystickButton.None);
		AddDefaultBind((int)MenuAction.Left, KeyCode.Alpha3, JoystickButton.None);
		AddDefaultBind((int)MenuAction.Right, KeyCode.Alpha4, JoystickButton.None);
		AddDefaultBind((int)MenuAction.Y, KeyCode.Alpha5, JoystickButton.None);
		AddDefaultBind((int)MenuAction.X, KeyCode.Alpha6, JoystickButton.None);
		AddDefaultBind((int)MenuAction.Exit, KeyCode.Return, JoystickButton.Start);
		AddDefaultBind((int)MenuAction.Select, KeyCode.Return, JoystickButton.A);
		AddDefaultBind((int)MenuAction.Confirm, KeyCode.Backspace, JoystickButton.B);
		AddDefaultBind((int)MenuAction.SkipTop, KeyCode.Keypad8, JoystickButton.DpadUp);
		AddDefaultBind((int)MenuAction.SkipBottom, KeyCode.Keypad2, JoystickButton.DpadDown);
		AddDefaultBind((int)MenuAction.SkipLeft, KeyCode.Keypad4, JoystickButton.DpadLeft);
		AddDefaultBind((int)MenuAction.SkipRight, KeyCode.Keypad6, JoystickButton.DpadRight);
		// The quick chat ids (26 to 32) have no default keys; their slots are there to be bound.
		for (int i = 26; i <= 32; i++)
		{
			AddDefaultBind(i, KeyCode.None, JoystickButton.None);
		}

		AddNewAxisBind((int)GameplayAxis.Horizontal, KeyCode.D, KeyCode.A, false);
		AddNewAxisBind((int)GameplayAxis.Vertical, KeyCode.W, KeyCode.S, false);
		AddNewAxisBind((int)GameplayAxis.Rotation, KeyCode.RightArrow, KeyCode.LeftArrow, false);
		AddNewAxisBind((int)GameplayAxis.Pitch, KeyCode.UpArrow, KeyCode.DownArrow, false);

		AddNewJoystickAxisBind((int)GameplayAxis.Horizontal, JoystickButton.LeftStickRight, JoystickButton.LeftStickLeft, false);
		AddNewJoystickAxisBind((int)GameplayAxis.Vertical, JoystickButton.LeftStickDown, JoystickButton.LeftStickUp, false);
		AddNewJoystickAxisBind((int)GameplayAxis.Rotation, JoystickButton.RightStickRight, JoystickButton.RightStickLeft, false);
		AddNewJoystickAxisBind((int)GameplayAxis.Pitch, JoystickButton.RightStickDown, JoystickButton.RightStickUp, false);
	}

	private void AddDefaultBind(int a_ActionID, KeyCode a_Key, JoystickButton a_Button)
	{
		AddNewInputBind(a_ActionID, a_Key, KeyCode.None);
		AddNewJoystickInputBind(a_ActionID, a_Button, JoystickButton.None);
	}

	/// <summary>
	/// Sets the entry at a_Index, growing the list with a_Empty entries up to it.
	/// </summary>
	private static void SetAt<T>(List<T[]> a_List, int a_Index, T a_Empty, T a_First, T a_Second)
	{
		while (a_List.Count <= a_Index)
		{
			a_List.Add(new T[] { a_Empty, a_Empty });
		}
		a_List[a_Index] = new T[] { a_First, a_Second };
	}

	/// <summary>
	/// Binds the action's primary and alternate key.
	/// </summary>
	public void AddNewInputBind(int a_ActionID, KeyCode a_PrimaryKey, KeyCode a_AltKey)
	{
		SetAt(m_InputBindings, a_ActionID, KeyCode.None, a_PrimaryKey, a_AltKey);
	}

	/// <summary>
	/// Binds the action's primary and alternate gamepad button.
	/// </summary>
	public void AddNewJoystickInputBind(int a_ActionID, JoystickButton a_PrimaryButton, JoystickButton a_AltButton)
	{
		SetAt(m_InputBindingsJoystick, a_ActionID, JoystickButton.None, a_PrimaryButton, a_AltButton);
	}

	/// <summary>
	/// Binds a named real axis (e.g. "Mouse X") to the primary or alternate slot, replacing a key pair
	/// there.
	/// </summary>
	public void AddNewAxisBind(int a_AxisID, string a_AxisName, bool a_IsAlt)
	{
		if (a_IsAlt)
		{
			m_AxisBindingsAlt[a_AxisID] = a_AxisName;
			m_FakeAxisBindingsAlt.Remove(a_AxisID);
		}
		else
		{
			m_AxisBindings[a_AxisID] = a_AxisName;
			m_FakeAxisBindings.Remove(a_AxisID);
		}
	}

	/// <summary>
	/// Binds a positive and a negative key as an axis to the primary or alternate slot, replacing a
	/// real axis there.
	/// </summary>
	public void AddNewAxisBind(int a_AxisID, KeyCode a_PositiveKey, KeyCode a_NegativeKey, bool a_IsAlt)
	{
		if (a_IsAlt)
		{
			m_FakeAxisBindingsAlt[a_AxisID] = new KeyCode[] { a_PositiveKey, a_NegativeKey };
			m_AxisBindingsAlt.Remove(a_AxisID);
		}
		else
		{
			m_FakeAxisBindings[a_AxisID] = new KeyCode[] { a_PositiveKey, a_NegativeKey };
			m_AxisBindings.Remove(a_AxisID);
		}
	}

	/// <summary>
	/// Binds a positive and a negative gamepad input as an axis to the primary or alternate slot.
	/// </summary>
	public void AddNewJoystickAxisBind(int a_AxisID, JoystickButton a_PositiveButton, JoystickButton a_NegativeButton, bool a_IsAlt)
	{
		if (a_IsAlt)
		{
			m_AxisBindingsJoystickAlt[a_AxisID] = new JoystickButton[] { a_PositiveButton, a_NegativeButton };
		}
		else
		{
			SetAt(m_AxisBindingsJoystick, a_AxisID, JoystickButton.None, a_PositiveButton, a_NegativeButton);
		}
	}
}
