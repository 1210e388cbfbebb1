/*
 * Static Xbox One gamepad and speech input API whose members return zero or false and ignore their
 * arguments. As a result no gamepad is ever active, and no key ever reads as held, pressed or
 * released. SetGlobalSpeechEnabled and RemapGamepadToIndex change nothing, and RemapGamepadToIndex
 * reports failure.
 */
using System.Runtime.CompilerServices;

public static class XboxOneInput
{
	public delegate void GlobalSpeechEvent(XboxOneGlobalSpeechEventKind eventKind);

	public delegate void OnGamepadStateChangeEvent(uint ctrlIndex, bool isConnected);

	/// <summary>
	/// These are public delegate fields, not events. Nothing in this class invokes them, so
	/// handlers receive no calls from here.
	/// </summary>
	public static XboxOneInput.OnGamepadStateChangeEvent OnGamepadStateChange;

	public static XboxOneInput.GlobalSpeechEvent OnGlobalSpeechEvent;

	public static ulong GetControllerId(uint joystickId)
	{
		return 0uL;
	}

	public static uint GetGamepadIndexFromGamepadButton(XboxOneKeyCode key)
	{
		return 0u;
	}

	public static uint GetJoystickId(ulong controllerId)
	{
		return 0u;
	}

	public static bool GetKey(XboxOneKeyCode key)
	{
		return false;
	}

	public static bool GetKeyDown(XboxOneKeyCode key)
	{
		return false;
	}

	public static bool GetKeyUp(XboxOneKeyCode key)
	{
		return false;
	}

	public static uint GetNumActiveGamepads()
	{
		return 0u;
	}

	public static int GetUserIdForGamepad(uint joystickId)
	{
		return 0;
	}

	public static bool IsGamepadActive(uint joystickId)
	{
		return false;
	}

	public static bool IsGlobalSpeechEnabled(XboxOneGlobalSpeechEventKind eventKind)
	{
		return false;
	}

	public static bool RemapGamepadToIndex(uint currentJoystickId, uint newJoystickId)
	{
		return false;
	}

	public static void SetGlobalSpeechEnabled(XboxOneGlobalSpeechEventKind eventKind, bool isEnabled)
	{
	}
}
