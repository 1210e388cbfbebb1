/*
 * Routes input queries for numbered owners to per-controller input groups, and raises static
 * events for key presses, button presses and joystick plug changes. SetupKeybindings creates a
 * UnityJALVIBEXInputGroup for a controller and stores it under the controller's InputOwnerIndex.
 * AllControllersSetup then copies the stored groups into an array that Update walks every frame.
 * Init runs on the persistent singleton instance and records the joystick names that the first
 * Update compares against. The static getters look up the owner's group and pass the query on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class JALVIBEXInput : MonoBehaviourSingletonPersistent<JALVIBEXInput>
{
	[SerializeField]
	private bool m_DebugJoystickInput = false;

	/// <summary>
	/// Keyed by Controller.InputOwnerIndex, so a second SetupKeybindings for the same owner
	/// replaces its group. Being static, it is shared by every instance of the component.
	/// </summary>
	private static Dictionary<int, IBFSInputGroup> m_InputGroups = new Dictionary<int, IBFSInputGroup>();
	/// <summary>
	/// Snapshot of m_InputGroups taken by AllControllersSetup. It stays null until that runs, and
	/// groups added later are not updated per frame until it runs again.
	/// </summary>
	private static IBFSInputGroup[] m_InputGroupsArray = null;

	/// <summary>
	/// Joystick names seen at the last check; Update compares the current names against it to
	/// detect plug changes.
	/// </summary>
	private string[] m_ConnectedJoystickNames;

	private bool m_Initialised = false;

	#region Delegates Event
	public static event Action<int> OnControllerDisconnected;
	public static event Action<int> OnControllerConnected;
	public static event Action<Controller, KeyCode> OnAnyKeyboardButtonPressed;
	public static event Action<Controller, JoystickButton> OnAnyControllerButtonPressed;
	public static event Action<int, string> OnJoystickDisconnected;
	public static event Action<int, string> OnJoystickConnected;

	private static void OnControllerDisconnectedEvent(int a_ControllerIndex)
	{
		if (OnControllerDisconnected != null)
		{
			OnControllerDisconnected(a_ControllerIndex);
		}
	}
	private static void OnControllerConnectedEvent(int a_ControllerIndex)
	{
		if (OnControllerConnected != null)
		{
			OnControllerConnected(a_ControllerIndex);
		}
	}

	#endregion

	/// <summary>
	/// Repeated calls leave the joystick snapshot untouched, because _Initialise only acts the
	/// first time.
	/// </summary>
	public static void Init()
	{
		JALVIBEXInput _JALVIBEXInput = MonoBehaviourSingletonPersistent<JALVIBEXInput>.Instance;
		_JALVIBEXInput._Initialise();
	}

	/// <summary>
	/// Must run after the controllers' SetupKeybindings calls and before the first Update, which
	/// reads the array. The array order follows the dictionary's enumeration order.
	/// </summary>
	public static void AllControllersSetup()
	{
		m_InputGroupsArray = new IBFSInputGroup[m_InputGroups.Count];
		int _I = 0;
		foreach (var _InputJALVIBEXInputGroupPair in m_InputGroups)
		{
			m_InputGroupsArray[_I] = _InputJALVIBEXInputGroupPair.Value;
			_I++;
		}
	}

	private void _Initialise()
	{
		if (!m_Initialised)
		{
			m_Initialised = true;
			m_ConnectedJoystickNames = Input.GetJoystickNames();
		}
	}

	private static void OnAnyKeyboardButtonPressedEvent(Controller a_Controller, KeyCode a_KeyCode)
	{
		Debug.LogError("Any Keyboard Button Pressed! Hit key [" + a_KeyCode + "].");
		if (OnAnyKeyboardButtonPressed != null)
			OnAnyKeyboardButtonPressed(a_Controller, a_KeyCode);
	}

	private static void OnAnyControllerButtonPressedEvent(Controller a_Controller, JoystickButton a_JoystickButton)
	{
		Debug.LogError("Any Controller Button Pressed on Controller [" + a_Controller + " - [" + a_Controller.InputOwnerIndex + "]] PRessed button [" + a_JoystickButton + "].");
		if (OnAnyControllerButtonPressed != null)
			OnAnyControllerButtonPressed(a_Controller, a_JoystickButton);
	}

	private static void OnJoystickDisconnectedEvent(int a_JoystickIndex, string a_JoystickName)
	{
		if (OnJoystickDisconnected != null)
		{
			OnJoystickDisconnected(a_JoystickIndex, a_JoystickName);
		}
	}
	private static void OnJoystickConnectedEvent(int a_JoystickIndex, string a_JoystickName)
	{
		if (OnJoystickConnected != null)
		{
			OnJoystickConnected(a_JoystickIndex, a_JoystickName);
		}
	}

	private void Update()
	{
		// Requires AllControllersSetup to have run, since the array is null before that.
		for (int _I = 0; _I < m_InputGroupsArray.Length; _I++)
		{
			m_InputGroupsArray[_I].Update();
		}

		// Keys are only scanned when a handler is subscribed and Unity reports a key went down
		// this frame. Only the first key in the helper's list is reported, and it is attributed to
		// the keyboard-and-mouse controller.
		if (OnAnyKeyboardButtonPressed != null && Input.anyKeyDown)
		{
			List<KeyCode> _KeyCodesPressed = JALVIBEXInputHelper.GetAllKeyboardKeysPressed(InputKeyPressType.Held);
			if (_KeyCodesPressed.Count > 0)
			{
				OnAnyKeyboardButtonPressedEvent(ControllerManager.Instance.GetKeyboardMouseController(), _KeyCodesPressed[0]);
			}
		}

		if (OnAnyControllerButtonPressed != null)
		{
			JoystickController[] _JoystickControllers = ControllerManager.Instance.GetAllJoystickControllers();
			JoystickButton[] _JoystickButtons = JALVIBEXInputHelper.GetAllJoystickButtons();

			// Each joystick controller reports at most one button per frame: the first one that is
			// down, in GetAllJoystickButtons order, after which the inner loop breaks.
			for (int _I = 0; _I < _JoystickControllers.Length; _I++)
			{
				JoystickController _Controller = _JoystickControllers[_I];
				for (int _J = 0; _J < _JoystickButtons.Length; _J++)
				{
					JoystickButton _JoystickButton = _JoystickButtons[_J];
					if (_Controller.GetJoystickButtonDown(_JoystickButton, false))
					{
						OnAnyControllerButtonPressedEvent(_Controller, _JoystickButton);
						break;
					}
				}
			}
		}

		// A pad whose name changed since the last frame was unplugged and/or plugged in (slot i is joystick i + 1).
		// The new names are stored before the events are raised, so a handler that throws does not raise them again next frame.
		string[] _Names = Input.GetJoystickNames();
		string[] _Last = m_ConnectedJoystickNames;
		m_ConnectedJoystickNames = _Names;
		// When _Last is null because Init never ran, the loop is skipped, so the first frame only
		// records names. Example: last {"PadA"} and now {"", "PadB"}: slot 0 raises disconnected
		// (0, "PadA") and controller 1 disconnected; slot 1 raises connected (1, "PadB") and
		// controller 2 connected.
		for (int _I = 0; _Last != null && _I < Mathf.Max(_Names.Length, _Last.Length); _I++)
		{
			string _Old = _I < _Last.Length ? _Last[_I] : "";
			string _New = _I < _Names.Length ? _Names[_I] : "";
			// Entries past the end of either array count as empty strings. A slot whose name
			// changes from one non-empty name to another raises the disconnect before the connect.
			if (_Old != _New && !string.IsNullOrEmpty(_Old))
			{
				OnJoystickDisconnectedEvent(_I, _Old);
				OnControllerDisconnectedEvent(_I + 1);
			}
			if (_Old != _New && !string.IsNullOrEmpty(_New))
			{
				OnJoystickConnectedEvent(_I, _New);
				OnControllerConnectedEvent(_I + 1);
			}
		}
    }

	/// <summary>
	/// Each call builds a new group, so any bindings the previous group for this owner held are
	/// dropped.
	/// </summary>
	public static void SetupKeybindings(Controller a_Controller)
	{
		IBFSInputGroup _Group = GetInputGroupForController(a_Controller);
		m_InputGroups[a_Controller.InputOwnerIndex] = _Group;
	}

	private static IBFSInputGroup GetInputGroupForController(Controller a_Controller)
	{
		IBFSInputGroup _Group = new UnityJALVIBEXInputGroup();
		_Group.Initialise(a_Controller);
		return _Group;
	}
	
	/// <summary>
	/// The dictionary indexer throws KeyNotFoundException for an owner with no group, whereas an
	/// unbound input key inside an existing group returns false.
	/// </summary>
	public static bool GetButton(int a_OwnerIndex, int a_InputKey)
    {
		return m_InputGroups[a_OwnerIndex].GetButton(a_InputKey);
	}

	public static bool GetButtonDown(int a_OwnerIndex, int a_InputKey)
	{
		return m_InputGroups[a_OwnerIndex].GetButtonDown(a_InputKey);
	}

	public static bool GetButtonUp(int a_OwnerIndex, int a_InputKey)
	{
		return m_InputGroups[a_OwnerIndex].GetButtonUp(a_InputKey);
	}

	/// <summary>
	/// Same lookup rule as GetButton: an unknown owner throws, and an unbound axis gives 0.
	/// </summary>
	public static float GetAxis(int a_OwnerIndex, int a_AxisKey)
	{
		return m_InputGroups[a_OwnerIndex].GetAxis(a_AxisKey);
	}

	public static float GetAxisRaw(int a_OwnerIndex, int a_AxisKey)
	{
		return m_InputGroups[a_OwnerIndex].GetAxisRaw(a_AxisKey);
	}

	/// <summary>
	/// The cast fails for any group type other than UnityJALVIBEXInputGroup.
	/// </summary>
	public static UnityJALVIBEXInputGroup GetInputGroup(int a_OwnerIndex)
	{
		return (UnityJALVIBEXInputGroup)m_InputGroups[a_OwnerIndex];
	}
}
