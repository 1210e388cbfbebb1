/*
 * Boots the menu and drives the options page through MenuKit steps, then boots a second time to
 * check that graphics, volumes, language and control schemes come back. The UserSettings values
 * these facts change are saved first and restored in finally, and the saved schemes are deleted in
 * finally, since each boot reads them again. The language fact points UNITY_RESOURCES_PATH at the
 * output folder's Resources while it runs. One fact ends the program partway through and clears
 * the prefs cache, so the next boot reads them from their file.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The booted menu's options page driven by the player's input: graphics, volumes, language and controls, kept across launches.</summary>
public class OptionsMenuTests
{
	[Fact]
	public void AppliedGraphicsAreReadBackAfterASecondLaunch()
	{
		// The user's value is saved first so ULTRA can be forced as the starting point and then
		// restored.
		GraphicSettings.OverallQuality l_Before = UserSettings.VideoQuality;
		UserSettings.VideoQuality = GraphicSettings.OverallQuality.ULTRA;
		try
		{
			MenuKit.Boot(new List<string>());
			// From ULTRA the quality button is expected to move to LOW, which is applied and
			// confirmed with Yes.
			MenuKit.Play("click OptionsButton\nclick QualityButton\nclick ApplyButton\nclick Yes");
			Assert.Equal(GraphicSettings.OverallQuality.LOW, UserSettings.VideoQuality);

			// A second boot must read LOW back, set pixel lights to 0 and leave Apply disabled
			// because nothing has changed.
			MenuKit.Boot(new List<string>());
			MenuKit.Play("click OptionsButton");

			Assert.Equal("LOW", MenuKit.Find("Options").GetComponent<GraphicSettings>().m_LblOverallQuality.text);
			Assert.Equal(0, QualitySettings.pixelLightCount);
			Assert.False(MenuKit.Find("ApplyButton").GetComponent<UIButton>().isEnabled);
		}
		finally
		{
			UserSettings.VideoQuality = l_Before;
		}
	}

	[Fact]
	public void VolumeSlidersChangeTheVolumesAndAreReadBackAfterASecondLaunch()
	{
		float l_Before = UserSettings.MusicVolume;
		float l_Sound = UserSettings.SoundVolume;
		try
		{
			MenuKit.Boot(new List<string>());
			MenuKit.Play("click OptionsButton");
			float l_Start = MenuKit.Find("MUSICVolume").GetComponent<UISlider>().value;
			// Four DownArrows reach the music slider. RightArrow raises it by one 0.125 step and
			// LeftArrow lowers the sound slider by one, so a music start of 0.5 gives 0.625.
			MenuKit.Play("frames 2\npress DownArrow\npress DownArrow\npress DownArrow\npress DownArrow\npress RightArrow\nclick SOUNDVolume\npress LeftArrow");

			Assert.Equal(l_Start + 0.125f, UserSettings.MusicVolume, 4);
			Assert.Equal(l_Sound - 0.125f, UserSettings.SoundVolume, 4);
			MenuKit.Boot(new List<string>());
			MenuKit.Play("click OptionsButton");

			// The music value is kept under the MusicVol pref and shown again on the slider after
			// the reboot.
			Assert.Equal(l_Start + 0.125f, LocalPlayerPrefs.GetFloat("MusicVol"), 4);
			Assert.Equal(l_Start + 0.125f, MenuKit.Find("MUSICVolume").GetComponent<UISlider>().value, 4);
		}
		finally
		{
			UserSettings.MusicVolume = l_Before;
			UserSettings.SoundVolume = l_Sound;
		}
	}

	[Fact]
	public void SwitchingToJapaneseLoadsTheJaFileAndBackRestoresEnglish()
	{
		string l_Resources = System.Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
		System.Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources"));
		try
		{
			MenuKit.Boot(new List<string>());
			UILabel l_PressStart = MenuKit.Find("PressAnyKey").GetComponent<UILabel>();

			// LanguageRight moves from en_US to ja, and changing user shows the press-start label
			// in the new language.
			MenuKit.Play("click OptionsButton\nclick LanguageRight\nclick PageBackButton\nclick ChangeUserButton");
			Assert.Equal("ja", I18nManager.StaticLanguage.m_Locale);
			Assert.Equal("TapToStart", l_PressStart.text);
			// Pad A signs back in, and LanguageLeft returns to English.
			MenuKit.Play("press Joystick1Button0\nframes 30\nclick OptionsButton\nclick LanguageLeft\nclick PageBackButton\nclick ChangeUserButton");

			Assert.Equal("en_US", I18nManager.StaticLanguage.m_Locale);
			Assert.Equal("Tap to start", l_PressStart.text);
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", l_Resources);
		}
	}

	[Fact]
	public void AKeyReboundOnTheControlsPageFiresTheActionAndTheSchemeIsReadBackAfterASecondLaunch()
	{
		try
		{
			MenuKit.Boot(new List<string>());
			// A rebind on the default scheme must leave binding 26 with no key in either slot.
			MenuKit.Play("click OptionsButton\nclick ControlsButton\nclick OpenControlsButton\nclick Rebind26\nframes 15\npress F");
			RebindKeyGUIManager l_Controls = MenuKit.Find("Controls").GetComponent<RebindKeyGUIManager>();
			Assert.Equal(new[] { KeyCode.None, KeyCode.None }, l_Controls.m_CurrentlySelectedScheme.m_InputBindings[26]);
			// On a new scheme F goes to the primary slot, and pressing F again for the alt slot
			// must leave that slot None.
			MenuKit.Play("click NewSchemeButton\nclick CreateSchemeButton\nclick Rebind26\nframes 15\npress F\nclick Rebind26Alt\nframes 15\npress F\nclick SaveControlsButton");
			Assert.Equal(new[] { KeyCode.F, KeyCode.None }, l_Controls.m_CurrentlySelectedScheme.m_InputBindings[26]);
			// Holding F must trigger button 26 on the keyboard controller; F is released before
			// the reboot.
			MenuKit.Play("hold F\nframes 1");
			Assert.True(ControllerManager.Instance.GetKeyboardMouseController().GetButton(26));
			MenuKit.Play("release F\nframes 1");

			MenuKit.Boot(new List<string>());
			// After the reboot the saved scheme 1 must be selected, show F and still drive button
			// 26.
			MenuKit.Play("click OptionsButton\nclick ControlsButton\nclick OpenControlsButton\nhold F\nframes 1");

			Assert.Equal("Scheme Number. 1", MenuKit.Find("Controls").GetComponent<RebindKeyGUIManager>().m_CurrentSchemeLabel.text);
			Assert.Equal("F", MenuKit.Find("Rebind26").GetComponent<RebindKeyButton>().m_ControlKeyLabel.text);
			Assert.True(ControllerManager.Instance.GetKeyboardMouseController().GetButton(26));
		}
		finally
		{
			InputDevice.Clear();
			// Removes the saved scheme choice and schemes 0 and 1, so later boots start on the
			// default.
			LocalPlayerPrefs.DeleteKey("Scheme");
			SchemeSaveLoadHelper.DeleteOneScheme(0);
			SchemeSaveLoadHelper.DeleteOneScheme(1);
		}
	}

	[Fact]
	public void EscapeCancelsOnlyTheRebindAndASchemeSavedThereIsKeptWhenTheProgramEndsThere()
	{
		try
		{
			MenuKit.Boot(new List<string>());
			// Escape during the assign dialog closes only the dialog, and the Controls page stays
			// open.
			MenuKit.Play("click OptionsButton\nclick ControlsButton\nclick NewSchemeButton\nclick CreateSchemeButton\nclick OpenControlsButton\nclick Rebind26\nframes 15\npress Escape\nframes 2");
			Assert.True(MenuKit.Find("Controls").activeSelf);
			Assert.False(MenuKit.Find("AssignKeyDialog").activeSelf);
			// The rebind and the save run through Program.Play, which carries the program to its
			// end.
			Program.Play(new System.IO.StringReader("click Rebind26\nframes 15\npress F\nclick SaveControlsButton"), 5000, 0, System.IO.TextWriter.Null);
			// A new process reads the prefs from their file.
			typeof(LocalPlayerPrefs).GetField("m_Prefs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			// The fresh boot must load the F binding that was saved before the end.
			MenuKit.Boot(new List<string>());
			MenuKit.Play("hold F\nframes 1");

			Assert.True(ControllerManager.Instance.GetKeyboardMouseController().GetButton(26));
		}
		finally
		{
			InputDevice.Clear();
		}
	}

	[Fact]
	public void ControlTypeAndCrossPlayRowsSetTheUserSettings()
	{
		ControlTypes l_Control = UserSettings.ControlType;
		bool l_CrossPlay = UserSettings.CrossPlayEnabled;
		// The values are forced to PRECISION with cross play off, and the user's own values are
		// restored in finally.
		UserSettings.ControlType = ControlTypes.PRECISION;
		UserSettings.CrossPlayEnabled = false;
		try
		{
			MenuKit.Boot(new List<string>());
			MenuKit.Play("click OptionsButton\nclick ControlTypeRight\nclick CrossPlayLeft");

			// One step right reaches the inverted IPRECISION, and one step left turns cross play
			// on.
			Assert.Equal(ControlTypes.IPRECISION, UserSettings.ControlType);
			Assert.True(UserSettings.IsInvertedControlType);
			Assert.True(UserSettings.CrossPlayEnabled);
		}
		finally
		{
			UserSettings.ControlType = l_Control;
			UserSettings.CrossPlayEnabled = l_CrossPlay;
		}
	}

	[Fact]
	public void OnlyAnUnlockedSchemeIsOfferedForDeletionAndDeletingItReturnsToTheLockedDefault()
	{
		try
		{
			MenuKit.Boot(new List<string>());
			// With only the locked default present, Delete must not open the popup.
			MenuKit.Play("click OptionsButton\nclick ControlsButton\nclick DeleteSchemeButton");
			RebindKeyGUIManager l_Controls = MenuKit.Find("Controls").GetComponent<RebindKeyGUIManager>();
			Assert.False(l_Controls.m_DeleteSchemePopupParent.activeSelf);
			MenuKit.Play("click NewSchemeButton\nclick CreateSchemeButton");
			UIWidgetKeyboardControls l_First = l_Controls.m_ControlSchemeItemList[0].GetComponent<UIWidgetKeyboardControls>();
			UIWidgetKeyboardControls l_Second = l_Controls.m_ControlSchemeItemList[1].GetComponent<UIWidgetKeyboardControls>();
			// The two scheme items must link their up and down navigation to each other.
			Assert.Same(l_Second, l_First.m_SelectOnUp);
			Assert.Same(l_First, l_Second.m_SelectOnDown);
			MenuKit.Play("click DeleteSchemeButton");
			Assert.Equal("Scheme Number. 1", l_Controls.m_DeleteSchemeLabel.text);
			// Confirming removes scheme 1 from storage and from the list, and returns to the
			// locked default with the popup closed.
			MenuKit.Play("click ConfirmDeleteButton");

			Assert.Null(SchemeSaveLoadHelper.LoadOneScheme(1));
			Assert.Single(l_Controls.m_ControlSchemeItemList);
			Assert.Equal("Default (Locked)", l_Controls.m_CurrentSchemeLabel.text);
			Assert.False(l_Controls.m_DeleteSchemePopupParent.activeSelf);
		}
		finally
		{
			SchemeSaveLoadHelper.DeleteOneScheme(0);
			SchemeSaveLoadHelper.DeleteOneScheme(1);
		}
	}

	[Fact]
	public void DeleteClearsAKeyAPadButtonFillsThePadSlotAndAMouseMoveOrTwoKeysBindAnAxis()
	{
		try
		{
			MenuKit.Boot(new List<string>());
			MenuKit.Play("click OptionsButton\nclick ControlsButton\nclick NewSchemeButton\nclick CreateSchemeButton\nclick OpenControlsButton");
			ControlScheme l_Scheme = MenuKit.Find("Controls").GetComponent<RebindKeyGUIManager>().m_CurrentlySelectedScheme;
			// Delete clears both keys of binding 2 and labels it Unassigned.
			MenuKit.Play("click Rebind2\nframes 15\npress Delete");
			Assert.Equal(new[] { KeyCode.None, KeyCode.None }, l_Scheme.m_InputBindings[2]);
			Assert.Equal("Unassigned", MenuKit.Find("Rebind2").GetComponent<RebindKeyButton>().m_ControlKeyLabel.text);
			// In controller mode, pad 1's button 3 fills binding 2's first pad slot as Y; the type
			// is switched back afterwards.
			MenuKit.Play("click ControllerTypeButton\nclick Rebind2\nframes 15\npress Joystick1Button3\nclick ControllerTypeButton");
			Assert.Equal(new[] { JoystickButton.Y, JoystickButton.None }, l_Scheme.m_InputBindingsJoystick[2]);
			// Moving Mouse X binds alt axis 0 by axis name, shown as Mouse Horizontal, and A then
			// D on the primary axis bind a key pair in the order pressed.
			MenuKit.Play("click AxisRebind0Alt\nframes 15\naxis Mouse X 1\nframes 1\naxis Mouse X 0\nclick AxisRebind0\nframes 15\npress A\npress D");

			Assert.Equal("Mouse X", l_Scheme.m_AxisBindingsAlt[0]);
			Assert.Equal("Mouse Horizontal", MenuKit.Find("AxisRebind0Alt").GetComponent<RebindKeyButton>().m_ControlKeyLabel.text);
			Assert.Equal(new[] { KeyCode.A, KeyCode.D }, l_Scheme.m_FakeAxisBindings[0]);
		}
		finally
		{
			InputDevice.Clear();
			SchemeSaveLoadHelper.DeleteOneScheme(0);
			SchemeSaveLoadHelper.DeleteOneScheme(1);
		}
	}
}
