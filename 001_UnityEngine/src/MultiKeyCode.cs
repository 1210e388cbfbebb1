/*
 * Treats up to two IKeyCodeInput sources as one logical button, where each query is true when
 * either source reports true. Plain KeyCodes given to the constructors are wrapped in RealKeyCode.
 * The static helpers fetch their sources from a JoystickController by JoystickButton.
 */
using UnityEngine;

public class MultiKeyCode
{
	private IKeyCodeInput m_PrimaryKeyCodeInput;
	private IKeyCodeInput m_SecondaryKeyCodeInput;

	/// <summary>
	/// One key with no secondary input.
	/// </summary>
	public MultiKeyCode(KeyCode a_PrimaryKeyCode)
	{
		m_PrimaryKeyCodeInput = new RealKeyCode(a_PrimaryKeyCode);
	}

	public MultiKeyCode(KeyCode a_PrimaryKeyCode, KeyCode a_SecondaryKeyCode)
	{
		m_PrimaryKeyCodeInput = new RealKeyCode(a_PrimaryKeyCode);
		m_SecondaryKeyCodeInput = new RealKeyCode(a_SecondaryKeyCode);
	}

	public MultiKeyCode(KeyCode a_PrimaryKeyCode, IKeyCodeInput a_SecondaryKeyCode)
	{
		m_PrimaryKeyCodeInput = new RealKeyCode(a_PrimaryKeyCode);
		m_SecondaryKeyCodeInput = a_SecondaryKeyCode;
	}

	/// <summary>
	/// Either argument may be null; the three queries treat a null source as never held, pressed or
	/// released.
	/// </summary>
	public MultiKeyCode(IKeyCodeInput a_PrimaryKeyCode, IKeyCodeInput a_SecondaryKeyCode)
	{
		m_PrimaryKeyCodeInput = a_PrimaryKeyCode;
		m_SecondaryKeyCodeInput = a_SecondaryKeyCode;
	}
	
	public MultiKeyCode(IKeyCodeInput a_PrimaryKeyCode, KeyCode a_SecondaryKeyCode)
	{
		m_PrimaryKeyCodeInput = a_PrimaryKeyCode;
		m_SecondaryKeyCodeInput = new RealKeyCode(a_SecondaryKeyCode);
	}

	public IKeyCodeInput PrimaryKeyCodeInput
	{
		get
		{
			return m_PrimaryKeyCodeInput;
		}
	}

	public IKeyCodeInput SecondaryKeyCodeInput
	{
		get
		{
			return m_SecondaryKeyCodeInput;
		}
	}

	/// <summary>
	/// The primary is asked first, and the secondary is only polled when the primary returns false;
	/// with both sources null the result is false.
	/// </summary>
	public bool GetButton()
	{
		if(m_PrimaryKeyCodeInput != null && m_PrimaryKeyCodeInput.GetButton())
		{
			return true;
		}
		if(m_SecondaryKeyCodeInput != null && m_SecondaryKeyCodeInput.GetButton())
		{
			return true;
		}

		return false;
	}

	public bool GetButtonDown()
	{
		if(m_PrimaryKeyCodeInput != null && m_PrimaryKeyCodeInput.GetButtonDown())
		{
			return true;
		}
		if(m_SecondaryKeyCodeInput != null && m_SecondaryKeyCodeInput.GetButtonDown())
		{
			return true;
		}
		
		return false;
	}

	public bool GetButtonUp()
	{
		if(m_PrimaryKeyCodeInput != null && m_PrimaryKeyCodeInput.GetButtonUp())
		{
			return true;
		}
		if(m_SecondaryKeyCodeInput != null && m_SecondaryKeyCodeInput.GetButtonUp())
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// The AxisOrButton from the controller is cast directly to IKeyCodeInput and used as the
	/// primary source; the secondary is left null, so only that one button counts.
	/// </summary>
	public static MultiKeyCode GetMultiKeyCodeFromJoystickButton(JoystickController a_JoystickController, JoystickButton a_PrimaryButton)
	{
		AxisOrButton primaryAxisOrButton = a_JoystickController.GetAxisOrButton(a_PrimaryButton);
		return new MultiKeyCode(
			(IKeyCodeInput)primaryAxisOrButton
			,(IKeyCodeInput)null);
	}
	
	/// <summary>
	/// Both mapped buttons become sources, so the combined button counts as held when either
	/// controller button is.
	/// </summary>
	public static MultiKeyCode GetMultiKeyCodeFromJoystickButton(JoystickController a_JoystickController, JoystickButton a_PrimaryButton, JoystickButton a_SecondaryButton)
	{
		AxisOrButton primaryAxisOrButton = a_JoystickController.GetAxisOrButton(a_PrimaryButton);
		AxisOrButton secondaryAxisOrButton = a_JoystickController.GetAxisOrButton(a_SecondaryButton);
		return new MultiKeyCode(
			(IKeyCodeInput)primaryAxisOrButton
			,(IKeyCodeInput)secondaryAxisOrButton);
	}

	public override string ToString()
	{
		return base.ToString();
	}
}
