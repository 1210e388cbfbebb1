/*
 * Static helpers that turn joystick indices and button or axis numbers into Unity input names and
 * KeyCode values, map joystick KeyCodes back to a joystick number, and poll Input for keys that
 * are held, pressed or released. In button names and codes, index 0 means any joystick and 1 to 11
 * a specific one, with every joystick given 20 buttons. The button list and the joystick KeyCode
 * array are built lazily on first access and cached in static fields. Every caller then receives
 * those same arrays.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class JALVIBEXInputHelper
{
	/// <summary>
	/// Out-of-range input is clamped rather than rejected: (2, 5) gives "joystick 2 button 5",
	/// while (-3, 25) clamps to 0 and 19 and gives "joystick button 19", which Unity reads as that
	/// button on any joystick.
	/// </summary>
	public static string GetButtonName(int a_JoystickIndex, int a_ButtonNumber)
	{
		a_JoystickIndex = Mathf.Clamp (a_JoystickIndex, 0, 11);
		a_ButtonNumber = Mathf.Clamp (a_ButtonNumber, 0, 20 - 1);
		if(a_JoystickIndex == 0)
		{
			return "joystick button " + a_ButtonNumber;
		}

		return "joystick " + a_JoystickIndex + " button " + a_ButtonNumber;
	}	
	
	/// <summary>
	/// Unlike button names, both numbers start at 1 and there is no any-joystick form, so (0, 0)
	/// yields "Joy1 Axis 1". The result only works with Input.GetAxis if an axis with that exact
	/// name is defined in the project input settings.
	/// </summary>
	public static string GetAxisName(int a_JoystickIndex, int a_AxisNumber)
	{
		a_JoystickIndex = Mathf.Clamp (a_JoystickIndex, 1, 11);
		a_AxisNumber = Mathf.Clamp (a_AxisNumber, 1, 20);
		return "Joy" + a_JoystickIndex + " Axis " + a_AxisNumber;
	}

	/// <summary>
	/// Uses the same clamping as GetButtonName, so (0, 25) returns JoystickButton19 and (-1, 3)
	/// returns JoystickButton3; joystick 0 uses the JoystickButtonN codes, which Unity matches on
	/// any joystick.
	/// </summary>
	public static KeyCode GetKeycode(int a_JoystickIndex, int a_ButtonNumber)
	{
		a_JoystickIndex = Mathf.Clamp (a_JoystickIndex, 0, 11);
		a_ButtonNumber = Mathf.Clamp (a_ButtonNumber, 0, 20 - 1);
		if(a_JoystickIndex == 0)
		{
			switch(a_ButtonNumber)
			{
			case 0:
			default:	return KeyCode.JoystickButton0;
			case 1:		return KeyCode.JoystickButton1;
			case 2:		return KeyCode.JoystickButton2;
			case 3:		return KeyCode.JoystickButton3;
			case 4:		return KeyCode.JoystickButton4;
			case 5:		return KeyCode.JoystickButton5;
			case 6:		return KeyCode.JoystickButton6;
			case 7:		return KeyCode.JoystickButton7;
			case 8:		return KeyCode.JoystickButton8;
			case 9:		return KeyCode.JoystickButton9;
			case 10:	return KeyCode.JoystickButton10;
			case 11:	return KeyCode.JoystickButton11;
			case 12:	return KeyCode.JoystickButton12;
			case 13:	return KeyCode.JoystickButton13;
			case 14:	return KeyCode.JoystickButton14;
			case 15:	return KeyCode.JoystickButton15;
			case 16:	return KeyCode.JoystickButton16;
			case 17:	return KeyCode.JoystickButton17;
			case 18:	return KeyCode.JoystickButton18;
			case 19:	return KeyCode.JoystickButton19;
			}
		}
		else if(a_JoystickIndex == 1)
		{
			switch(a_ButtonNumber)
			{
			case 0:
			default:	return KeyCode.Joystick1Button0;
			case 1:		return KeyCode.Joystick1Button1;
			case 2:		return KeyCode.Joystick1Button2;
			case 3:		return KeyCode.Joystick1Button3;
			case 4:		return KeyCode.Joystick1Button4;
			case 5:		return KeyCode.Joystick1Button5;
			case 6:		return KeyCode.Joystick1Button6;
			case 7:		return KeyCode.Joystick1Button7;
			case 8:		return KeyCode.Joystick1Button8;
			case 9:		return KeyCode.Joystick1Button9;
			case 10:	return KeyCode.Joystick1Button10;
			case 11:	return KeyCode.Joystick1Button11;
			case 12:	return KeyCode.Joystick1Button12;
			case 13:	return KeyCode.Joystick1Button13;
			case 14:	return KeyCode.Joystick1Button14;
			case 15:	return KeyCode.Joystick1Button15;
			case 16:	return KeyCode.Joystick1Button16;
			case 17:	return KeyCode.Joystick1Button17;
			case 18:	return KeyCode.Joystick1Button18;
			case 19:	return KeyCode.Joystick1Button19;
			}
		}
		else if(a_JoystickIndex == 2)
		{
			switch(a_ButtonNumber)
			{
			case 0:
			default:	return KeyCode.Joystick2Button0;
			case 1:		return KeyCode.Joystick2Button1;
			case 2:		return KeyCode.Joystick2Button2;
			case 3:		return KeyCode.Joystick2Button3;
			case 4:		return KeyCode.Joystick2Button4;
			case 5:		return KeyCode.Joystick2Button5;
			case 6:		return KeyCode.Joystick2Button6;
			case 7:		return KeyCode.Joystick2Button7;
			case 8:		return KeyCode.Joystick2Button8;
			case 9:		return KeyCode.Joystick2Button9;
			case 10:	return KeyCode.Joystick2Button10;
			case 11:	return KeyCode.Joystick2Button11;
			case 12:	return KeyCode.Joystick2Button12;
			case 13:	return KeyCode.Joystick2Button13;
			case 14:	return KeyCode.Joystick2Button14;
			case 15:	return KeyCode.Joystick2Button15;
			case 16:	return KeyCode.Joystick2Button16;
			case 17:	return KeyCode.Joystick2Button17;
			case 18:	return KeyCode.Joystick2Button18;
			case 19:	return KeyCode.Joystick2Button19;
			}
		}
		else if(a_JoystickIndex == 3)
		{
			switch(a_ButtonNumber)
			{
			case 0:
			default:	return KeyCode.Joystick3Button0;
			case 1:		return KeyCode.Joystick3Button1;
			case 2:		return KeyCode.Joystick3Button2;
			case 3:		return KeyCode.Joystick3Button3;
			case 4:		return KeyCode.Joystick3Button4;
			case 5:		return KeyCode.Joystick3Button5;
			case 6:		return KeyCode.Joystick3Button6;
			case 7:		return KeyCode.Joystick3Button7;
			case 8:		return KeyCode.Joystick3Button8;
			case 9:		return KeyCode.Joystick3Button9;
			case 10:	return KeyCode.Joystick3Button10;
			case 11:	return KeyCode.Joystick3Button11;
			case 12:	return KeyCode.Joystick3Button12;
			case 13:	return KeyCode.Joystick3Button13;
			case 14:	return KeyCode.Joystick3Button14;
			case 15:	return KeyCode.Joystick3Button15;
			case 16:	return KeyCode.Joystick3Button16;
			case 17:	return KeyCode.Joystick3Button17;
			case 18:	return KeyCode.Joystick3Button18;
			case 19:	return KeyCode.Joystick3Button19;
			}
		}
		else if(a_JoystickIndex == 4)
		{
			switch(a_ButtonNumber)
			{
			case 0:
			default:	return KeyCode.Joystick4Button0;
			case 1:		return KeyCode.Joystick4Button1;
			case 2:		return KeyCode.Joystick4Button2;
			case 3:		return KeyCode.Joystick4Button3;
			case 4:		return KeyCode.Joystick4Button4;
			case 5:		return KeyCode.Joystick4Button5;
			case 6:		return KeyCode.Joystick4Button6;
			case 7:		return KeyCode.Joystick4Button7;
			case 8:		return KeyCode.Joystick4Button8;
			case 9:		return KeyCode.Joystick4Button9;
			case 10:	return KeyCode.Joystick4Button10;
			case 11:	return KeyCode.Joystick4Button11;
			case 12:	return KeyCode.Joystick4Button12;
			case 13:	return KeyCode.Joystick4Button13;
			case 14:	return KeyCode.Joystick4Button14;
			case 15:	return KeyCode.Joystick4Button15;
			case 16:	return KeyCode.Joystick4Button16;
			case 17:	return KeyCode.Joystick4Button17;
			case 18:	return KeyCode.Joystick4Button18;
			case 19:	return KeyCode.Joystick4Button19;
			}
		}
		else if(a_JoystickIndex >= 5)
		{
			// Joysticks 5 to 11 are computed rather than listed, which relies on each joystick's
			// 20 KeyCodes directly following the previous joystick's. Joystick 7, button 3 gives
			// Joystick5Button0 + 40 + 3, which is Joystick7Button3 under that layout.
			int kc = (int)KeyCode.Joystick5Button0;
			kc += (int)(20 * (a_JoystickIndex - 5));
			kc += (int)a_ButtonNumber;
			return (KeyCode)kc;
		}
		return KeyCode.None;
	}

	/// <summary>
	/// Built once on first call; later calls return the same 24-element array, so a caller that
	/// writes into it changes what every other caller sees.
	/// </summary>
	public static JoystickButton[] GetAllJoystickButtons()
	{
		if(_AllJoystickButtons == null)
		{
			_AllJoystickButtons = new JoystickButton[]
			{
				JoystickButton.A
				,JoystickButton.B
				,JoystickButton.X
				,JoystickButton.Y
				,JoystickButton.Back
				,JoystickButton.Start
				,JoystickButton.LB
				,JoystickButton.RB
				,JoystickButton.LT
				,JoystickButton.RT
				,JoystickButton.LJ
				,JoystickButton.RJ
				,JoystickButton.LeftStickUp
				,JoystickButton.LeftStickDown
				,JoystickButton.LeftStickLeft
				,JoystickButton.LeftStickRight
				,JoystickButton.RightStickUp
				,JoystickButton.RightStickDown
				,JoystickButton.RightStickLeft
				,JoystickButton.RightStickRight
				,JoystickButton.DpadUp
				,JoystickButton.DpadDown
				,JoystickButton.DpadLeft
				,JoystickButton.DpadRight
			};
		}

		return _AllJoystickButtons;
	}

	static JoystickButton[] _AllJoystickButtons = null;

	// Returns the Unity joystick id that corresponds to the passed in key code. Returns -1 under error circumstances.
	public static int GetUnityJoystickIDFromKeyCode(KeyCode a_KeyCodePressed)
	{
		int buttonCountPerJoystick = 20;
		int minKeyCodeInt = (int)KeyCode.Joystick1Button0;
		int currentKeyCodeInt = (int)a_KeyCodePressed;
		// KeyCodes below Joystick1Button0, such as keyboard keys and the any-joystick
		// JoystickButtonN codes, have no joystick number and return -1.
		if(currentKeyCodeInt < minKeyCodeInt)
		{
			return -1;
		}
		currentKeyCodeInt -= minKeyCodeInt;

		int currentJoystickIndex = 1;
		// Removes one block of 20 per joystick: Joystick3Button4 sits 44 above the base, so the
		// loop runs twice and returns 3. Offsets of 220 or more would reach joystick 12 and return
		// -1.
		while(currentKeyCodeInt >= buttonCountPerJoystick)
		{
			++currentJoystickIndex;
			currentKeyCodeInt -= buttonCountPerJoystick;
			if(currentJoystickIndex > 11)
			{
				return -1;
			}
		}

		return currentJoystickIndex;
	}

	// Returns a list of all keyboard keys, but not joystick buttons, pressed this update call
	public static List<KeyCode> GetAllKeyboardKeysPressed(InputKeyPressType a_InputKeyPressType = InputKeyPressType.Down)
	{
		// Takes every KeyCode value and skips the numeric span from JoystickButton0 up to 510
		// inclusive. Passing Up, Down or any other press type returns released, pressed or held
		// keys.
		Array values = System.Enum.GetValues(typeof(KeyCode));
		return GetAllKeyCodesPressed(
			(KeyCode[])values
			,a_InputKeyPressType
			,(int)KeyCode.JoystickButton0
			,510);
	}
	
	public static KeyCode[] AllJoystickKeyCodes
	{
		get
		{
			// On first access the array is filled with every integer from Joystick1Button0 through
			// 510, cast to KeyCode, one slot each, and it is reused afterwards; the any-joystick
			// JoystickButtonN codes lie below the start and are not included.
			if(m_AllJoystickKeyCodes == null)
			{
				int minIndex = (int)KeyCode.Joystick1Button0;
				int maxIndex = 510;
				m_AllJoystickKeyCodes = new KeyCode[maxIndex - minIndex + 1];
				int currentArrayIndex = 0;
				for(int i = minIndex; i <= maxIndex; ++i)
				{
					m_AllJoystickKeyCodes[currentArrayIndex] = (KeyCode)i;
					++currentArrayIndex;
				}
			}

			return m_AllJoystickKeyCodes;
		}
	}
	private static KeyCode[] m_AllJoystickKeyCodes;

	// Returns a list of all joystick buttons pressed this update call
	public static List<KeyCode> GetAllJoystickKeysPressed(InputKeyPressType a_InputKeyPressType = InputKeyPressType.Down)
	{
		// Uses the default exclusion range, so every code in AllJoystickKeyCodes is polled; the
		// default press type Down reports only buttons that went down this frame.
		return GetAllKeyCodesPressed(
			AllJoystickKeyCodes
			,a_InputKeyPressType);
	}

	/// <summary>
	/// Polls each code in the given array and returns the matches in array order in a new list,
	/// which is empty if none match; None is always skipped. The exclusion range is inclusive at
	/// both ends, and its int.MinValue defaults exclude only that single value.
	/// </summary>
	public static List<KeyCode> GetAllKeyCodesPressed(
		KeyCode[] a_KeyCodesToCheck
		,InputKeyPressType a_InputKeyPressType
		,int a_MinExcludeRange = int.MinValue
		,int a_MaxExcludeRange = int.MinValue)
	{
		List<KeyCode> keysPressed = new List<KeyCode>();
		for (int i = 0; i < a_KeyCodesToCheck.Length; ++i)
		{
			KeyCode currentKeyCode = a_KeyCodesToCheck[i];
			if(currentKeyCode == KeyCode.None)
			{
				continue;
			}
			else if((int)currentKeyCode >= a_MinExcludeRange && (int)currentKeyCode <= a_MaxExcludeRange)
			{
				continue;
			}

			bool keyWasPressed = false;
			// Up uses GetKeyUp, Down uses GetKeyDown, and any other InputKeyPressType value falls
			// through to GetKey, the held state.
			if(a_InputKeyPressType == InputKeyPressType.Up)
			{
				keyWasPressed = Input.GetKeyUp(currentKeyCode);
			}
			else if(a_InputKeyPressType == InputKeyPressType.Down)
			{
				keyWasPressed =  Input.GetKeyDown(currentKeyCode);
			}
			else
			{
				keyWasPressed = Input.GetKey(currentKeyCode);
			}

			if(keyWasPressed)
			{
				keysPressed.Add(currentKeyCode);
			}
		}
		return keysPressed;
	}

	// Returns a list of all keys pressed this frame (polling state of key ex: Input.GetKey())
	public static List<KeyCode> GetAllKeysPressed()
	{
		List<KeyCode> keysPressed = new List<KeyCode>();
		// Unlike GetAllKeyCodesPressed, nothing but None is skipped here, so joystick buttons are
		// reported too; the KeyCode values are fetched again on every call.
		Array values = System.Enum.GetValues(typeof(KeyCode));
		for(int keyCodeIndex = 0; values.Length > keyCodeIndex; ++keyCodeIndex)
		{
			KeyCode currentKeyCode = (KeyCode)((int)values.GetValue(keyCodeIndex));
			if(currentKeyCode == KeyCode.None)
			{
				continue;
			}

			if(Input.GetKey(currentKeyCode))
			{
				keysPressed.Add (currentKeyCode);
			}
		}
		return keysPressed;
	}
}
