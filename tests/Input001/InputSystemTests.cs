/*
 * Drives the input layer through a simulated device and single engine frames, then checks what
 * ControllerManager, the input groups and JALVIBEXInputHelper report. Each test starts from
 * ResetInput, which clears the engine, held keys, axes, pad names and any saved scheme in prefs
 * and on disk, so state from an earlier test cannot carry over. CreateControllerManager adds one
 * frame so the manager's start-up has run before the first poll. Press is the usual way to change
 * one key and see it in the per-frame readings. Tests that set several keys or axes at once call
 * InputDevice directly and run the frame themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Input polling through ControllerManager, JALVIBEXInput and the bindings: actions, axes, saved schemes, pad layouts, last device, key scans.</summary>
public class InputSystemTests
{
	/// <summary>A fresh engine with released devices and no saved scheme, and the ControllerManager the boot scene holds.</summary>
	internal static ControllerManager CreateControllerManager(params string[] a_JoystickNames)
	{
		// Reset comes first so the new manager starts with these pad names and with no saved
		// scheme selected.
		ResetInput(a_JoystickNames);
		ControllerManager l_Manager = new GameObject("ControllerManager").AddComponent<ControllerManager>();
		// One frame runs before returning so the component's Unity start-up callbacks have run by
		// the time the test first polls.
		EngineHost.RunFrame();
		return l_Manager;
	}

	/// <summary>A fresh engine with released devices, the given pads, and no saved scheme.</summary>
	internal static void ResetInput(params string[] a_JoystickNames)
	{
		EngineHost.Reset();
		InputDevice.Clear();
		InputDevice.SetJoystickNames(a_JoystickNames);
		// Both sources of a scheme are cleared: the prefs key holding the chosen scheme id, and
		// the folder of saved scheme files.
		LocalPlayerPrefs.DeleteKey("Scheme");
		string l_Folder = Path.Combine(Application.persistentDataPath, "ControlSchemes");
		// Directory.Delete throws on a missing path, so the folder is removed only when it exists;
		// true removes its contents as well.
		if (Directory.Exists(l_Folder))
		{
			Directory.Delete(l_Folder, true);
		}
	}

	/// <summary>Sets the key state and runs one frame.</summary>
	internal static void Press(KeyCode a_Key, bool a_Down)
	{
		InputDevice.SetKey(a_Key, a_Down);
		// The frame turns the new key state into this frame's Down and Up readings, so Press gives
		// a one-frame press or release.
		EngineHost.RunFrame();
	}

	[Fact]
	public void DefaultBindingsAnswerForKeyboardAndPads()
	{
		ControllerManager l_Manager = CreateControllerManager();

		// Space answers the default Use binding but not Pause. A keyboard press makes the
		// keyboard/mouse controller the last one used.
		Press(KeyCode.Space, true);
		Assert.True(l_Manager.GetAnyButtonDown((int)GameplayAction.Use));
		Assert.False(l_Manager.GetAnyButtonDown((int)GameplayAction.Pause));
		Assert.Same(l_Manager.GetKeyboardMouseController(), ControllerManager.m_LastControllerUsed);

		// Space is released without a frame, so the next frame both releases Space and presses pad
		// 2's button 0. Use then reads Up from the keyboard and Select reads held from the pad.
		// Pad 2 becomes last used, and a query limited to the keyboard controller no longer finds
		// Use held.
		InputDevice.SetKey(KeyCode.Space, false);
		Press(KeyCode.Joystick2Button0, true);
		Assert.True(l_Manager.GetAnyButtonUp((int)GameplayAction.Use));
		Assert.True(l_Manager.GetAnyButton((int)MenuAction.Select));
		Assert.Same(l_Manager.GetXboxController(2), ControllerManager.m_LastControllerUsed);
		Assert.False(l_Manager.GetAnyButton((int)GameplayAction.Use, new List<Controller> { l_Manager.GetKeyboardMouseController() }));

		// Clear drops keys and axes between checks, so D alone drives Horizontal to exactly 1.
		InputDevice.Clear();
		Press(KeyCode.D, true);
		Assert.Equal(1f, l_Manager.GetAllAxis((int)GameplayAxis.Horizontal));
		InputDevice.Clear();
		// Pad axis names count from 1, so "Joy1 Axis 1" belongs to pad 1. A full negative
		// deflection reads below zero raw and makes pad 1 the last used controller, so its
		// joystick index is 1.
		InputDevice.SetAxis("Joy1 Axis 1", -1f);
		EngineHost.RunFrame();
		Assert.True(l_Manager.GetAllAxisRaw((int)GameplayAxis.Horizontal) < 0f);
		Assert.Equal(1, ControllerManager.GetJoystickIndexOfLastUsedController());
	}

	[Fact]
	public void SavedSchemeReplacesTheDefaults()
	{
		// ResetInput is used instead of CreateControllerManager because the scheme must be saved
		// and selected before the manager exists.
		ResetInput();
		ControlScheme l_Scheme = new ControlScheme();
		l_Scheme.m_ID = 7;
		// Scheme 7 binds Use only to E on the keyboard and X on pads, so Space, which answers Use
		// by default, must stop answering.
		l_Scheme.AddNewInputBind((int)GameplayAction.Use, KeyCode.E, KeyCode.None);
		l_Scheme.AddNewJoystickInputBind((int)GameplayAction.Use, JoystickButton.X, JoystickButton.None);
		SchemeSaveLoadHelper.SaveOneScheme(l_Scheme);
		LocalPlayerPrefs.SetInt("Scheme", 7);
		ControllerManager l_Manager = new GameObject("ControllerManager").AddComponent<ControllerManager>();

		Press(KeyCode.Space, true);
		Assert.False(l_Manager.GetAnyButton((int)GameplayAction.Use));
		Press(KeyCode.E, true);
		Assert.True(l_Manager.GetAnyButton((int)GameplayAction.Use));
		InputDevice.Clear();
		// On an unnamed pad, button 2 reads as JoystickButton.X, the button bound to Use above.
		Press(KeyCode.Joystick1Button2, true);
		Assert.True(l_Manager.GetAnyButton((int)GameplayAction.Use));
		LocalPlayerPrefs.DeleteKey("Scheme");
	}

	[Fact]
	public void DefaultSchemeReadsEveryAxisAsTheBuiltInDefaults()
	{
		ResetInput();
		// An unchanged new ControlScheme is saved and prefs point at id 0. Groups built while the
		// key exists read the saved scheme, and those built after it is deleted read the built-in
		// defaults.
		SchemeSaveLoadHelper.SaveOneScheme(new ControlScheme());
		LocalPlayerPrefs.SetInt("Scheme", 0);
		KeyboardMouseController l_Keyboard = new KeyboardMouseController(0);
		JoystickController l_Pad = new JoystickController(1, 1);
		UnityJALVIBEXInputGroup l_KeyboardScheme = new UnityJALVIBEXInputGroup();
		UnityJALVIBEXInputGroup l_PadScheme = new UnityJALVIBEXInputGroup();
		l_KeyboardScheme.SetDefaults(l_Keyboard);
		l_PadScheme.SetDefaults(l_Pad);
		LocalPlayerPrefs.DeleteKey("Scheme");
		UnityJALVIBEXInputGroup l_KeyboardDefaults = new UnityJALVIBEXInputGroup();
		UnityJALVIBEXInputGroup l_PadDefaults = new UnityJALVIBEXInputGroup();
		l_KeyboardDefaults.SetDefaults(l_Keyboard);
		l_PadDefaults.SetDefaults(l_Pad);

		// D, W and two arrow keys plus four pad axes at full deflection are held together, so the
		// NotEqual check below can hold for every GameplayAxis.
		InputDevice.SetKey(KeyCode.D, true);
		InputDevice.SetKey(KeyCode.W, true);
		InputDevice.SetKey(KeyCode.LeftArrow, true);
		InputDevice.SetKey(KeyCode.DownArrow, true);
		InputDevice.SetAxis("Joy1 Axis 1", 1f);
		InputDevice.SetAxis("Joy1 Axis 2", -1f);
		InputDevice.SetAxis("Joy1 Axis 4", -1f);
		InputDevice.SetAxis("Joy1 Axis 5", 1f);
		EngineHost.RunFrame();
		// The pad controller was built directly rather than through a manager, so its Update is
		// called by hand to take in the new axis values.
		l_Pad.Update();

		// Enum.GetValues walks every GameplayAxis value, so an axis added to the enum is compared
		// too.
		foreach (GameplayAxis l_Axis in Enum.GetValues(typeof(GameplayAxis)))
		{
			Assert.Equal(l_KeyboardDefaults.GetAxis((int)l_Axis), l_KeyboardScheme.GetAxis((int)l_Axis));
			Assert.Equal(l_PadDefaults.GetAxis((int)l_Axis), l_PadScheme.GetAxis((int)l_Axis));
			Assert.NotEqual(0f, l_PadScheme.GetAxis((int)l_Axis));
		}
	}

	[Fact]
	public void StaleSchemeIdFallsBackToTheDefaults()
	{
		ResetInput();
		// No scheme 99 was ever saved, since ResetInput removed the folder.
		LocalPlayerPrefs.SetInt("Scheme", 99);
		UnityJALVIBEXInputGroup l_Group = new UnityJALVIBEXInputGroup();
		l_Group.SetDefaults(new KeyboardMouseController(0));

		// SetDefaults deletes the stale key itself, and the group then answers Use to Space as the
		// defaults do.
		Assert.False(LocalPlayerPrefs.HasKey("Scheme"));
		Press(KeyCode.Space, true);
		Assert.True(l_Group.GetButton((int)GameplayAction.Use));
	}

	/// <summary>
	/// Each case gives a pad name, a raw button and whether it reads as A. The first name's layout
	/// reads button 1 as A, and the second name's layout reads no A from button 0. An unrecognised
	/// name falls back to button 0 as A.
	/// </summary>
	[Theory]
	[InlineData("Sony Computer Entertainment Wireless Controller", KeyCode.Joystick1Button1, true)]
	[InlineData("Logitech MOMO Racing", KeyCode.Joystick1Button0, false)]
	[InlineData("Unknown Pad", KeyCode.Joystick1Button0, true)]
	public void PadLayoutIsPickedFromItsName(string a_Name, KeyCode a_Key, bool a_ReadsA)
	{
		ControllerManager l_Manager = CreateControllerManager(a_Name);

		Press(a_Key, true);

		Assert.Equal(a_ReadsA, l_Manager.GetAnyXboxButton(JoystickButton.A));
	}

	/// <summary>
	/// The D-pad case holds axis 8 of pad 1, and the A case holds button 0. A null a_Axis selects
	/// the key path, and KeyCode.None is unused when an axis is given.
	/// </summary>
	[Theory]
	[InlineData(KeyCode.None, "Joy1 Axis 8", JoystickButton.DpadUp)]
	[InlineData(KeyCode.Joystick1Button0, null, JoystickButton.A)]
	public void HeldPadInputRepeatsEveryQuarterSecond(KeyCode a_Key, string a_Axis, JoystickButton a_Button)
	{
		ControllerManager l_Manager = CreateControllerManager();
		List<Controller> l_Pads = new List<Controller> { l_Manager.GetXboxController(1) };
		if (a_Axis != null)
		{
			InputDevice.SetAxis(a_Axis, 1f);
		}
		else
		{
			InputDevice.SetKey(a_Key, true);
		}

		int l_Presses = 0;
		// Four Down reports across 60 held frames are the first press plus repeats every quarter
		// second, so this count moves if the repeat delay or the frame length changes.
		for (int i = 0; i < 60; i++)
		{
			EngineHost.RunFrame();
			if (l_Manager.GetAnyXboxButtonDown(a_Button, l_Pads, true))
			{
				l_Presses++;
			}
		}

		Assert.Equal(4, l_Presses);
	}

	[Fact]
	public void LastDeviceChangeTellsTheUi()
	{
		ControllerManager l_Manager = CreateControllerManager();
		List<Type> l_Changes = new List<Type>();
		Action<Type> l_Handler = a_Type => l_Changes.Add(a_Type);
		// Return is pressed before subscribing, so the keyboard is already the last device and the
		// handler sees only later changes.
		Press(KeyCode.Return, true);
		ControllerManager.ControllerTypeChanged += l_Handler;
		try
		{
			InputDevice.Clear();
			Press(KeyCode.Joystick1Button0, true);
			Assert.True(l_Manager.GetAnyXboxButton(JoystickButton.A));
			InputDevice.Clear();
			// Going from pad 1 to pad 2 raises no event because both are JoystickController. The
			// last-used joystick index still moves to 2.
			Press(KeyCode.Joystick2Button0, true);
			Assert.True(l_Manager.GetAnyXboxButton(JoystickButton.A));
			Assert.Equal(2, ControllerManager.GetJoystickIndexOfLastUsedController());
			InputDevice.Clear();
			Press(KeyCode.Escape, true);
			InputDevice.Clear();
			// A single default Touch with nothing else held switches the last device to touch,
			// reported as TouchScreenKeyboard.
			InputDevice.SetTouches(new Touch[] { new Touch() });
			EngineHost.RunFrame();
		}
		finally
		{
			// The static event is unsubscribed in finally so a failed assert cannot leave the
			// handler attached for later tests.
			ControllerManager.ControllerTypeChanged -= l_Handler;
			InputDevice.Clear();
		}

		Assert.Equal(new[] { typeof(JoystickController), typeof(KeyboardMouseController), typeof(TouchScreenKeyboard) }, l_Changes);
		Assert.Equal(0, ControllerManager.GetJoystickIndexOfLastUsedController());
	}

	[Fact]
	public void AnyKeyAndAnyPadButtonEventsNameTheDevice()
	{
		ControllerManager l_Manager = CreateControllerManager();
		List<string> l_Events = new List<string>();
		// Each event is recorded as the controller's InputOwnerIndex plus the key or button. The
		// expected strings therefore pin down both the device and the name: owner 0 for a keyboard
		// key, and owner 3 with Y for pad 3's button 3.
		Action<Controller, KeyCode> l_OnKey = (a_Controller, a_Key) => l_Events.Add(a_Controller.InputOwnerIndex + ":" + a_Key);
		Action<Controller, JoystickButton> l_OnPad = (a_Controller, a_Button) => l_Events.Add(a_Controller.InputOwnerIndex + ":" + a_Button);
		JALVIBEXInput.OnAnyKeyboardButtonPressed += l_OnKey;
		JALVIBEXInput.OnAnyControllerButtonPressed += l_OnPad;
		try
		{
			Press(KeyCode.K, true);
			InputDevice.Clear();
			Press(KeyCode.Joystick3Button3, true);
		}
		finally
		{
			JALVIBEXInput.OnAnyKeyboardButtonPressed -= l_OnKey;
			JALVIBEXInput.OnAnyControllerButtonPressed -= l_OnPad;
		}

		Assert.Equal(new[] { "0:K", "3:Y" }, l_Events);
	}

	[Fact]
	public void RawScansFindTheJoystickButtonAndAxisForRemapping()
	{
		ControllerManager l_Manager = CreateControllerManager();
		InputDevice.SetAxis("Joy2 Axis 3", -1f);
		EngineHost.RunFrame();
		// Pad 2's axis 3 is still at -1 when its default values are recorded. It stays there, so
		// GetActiveAxisNumber(2) reports -1 below until another axis moves.
		l_Manager.GetAxisDefaultValues(2, true);

		Press(KeyCode.Joystick3Button5, true);
		List<KeyCode> l_Keys = JALVIBEXInputHelper.GetAllJoystickKeysPressed(InputKeyPressType.Down);

		Assert.Equal(new[] { KeyCode.Joystick3Button5 }, l_Keys);
		// A key code built by GetKeycode(7, 3) maps back to joystick 7. The generic
		// JoystickButton3 names no pad and gives -1.
		Assert.Equal(3, JALVIBEXInputHelper.GetUnityJoystickIDFromKeyCode(l_Keys[0]));
		Assert.Equal(7, JALVIBEXInputHelper.GetUnityJoystickIDFromKeyCode(JALVIBEXInputHelper.GetKeycode(7, 3)));
		Assert.Equal(-1, JALVIBEXInputHelper.GetUnityJoystickIDFromKeyCode(KeyCode.JoystickButton3));
		Assert.Equal(5, l_Manager.GetActiveButtonNumber(3));
		// The keyboard scan ignores joystick button codes, so it is empty with only a pad button
		// held.
		Assert.Empty(JALVIBEXInputHelper.GetAllKeyboardKeysPressed(InputKeyPressType.Down));
		Assert.Equal(-1, l_Manager.GetActiveAxisNumber(2));
		// No frame runs after setting axis 6, yet GetActiveAxisNumber sees it, so that call reads
		// the axis directly.
		InputDevice.SetAxis("Joy2 Axis 6", 1f);
		Assert.Equal(6, l_Manager.GetActiveAxisNumber(2));
	}
}
