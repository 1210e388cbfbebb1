using UnityEngine;
using Xunit;

/// <summary>The key rebinding screen: control schemes listed, created, selected, deleted, saved and applied; one binding rebound.</summary>
public class RebindingTests
{
	/// <summary>A label on its own object.</summary>
	static UILabel Label(string a_Name)
	{
		return new GameObject(a_Name).AddComponent<UILabel>();
	}

	/// <summary>A focusable widget: keyboard controls and an enabled collider.</summary>
	static GameObject Focusable(GameObject a_Object)
	{
		a_Object.AddComponent<UIWidgetKeyboardControls>();
		a_Object.AddComponent<BoxCollider>();
		return a_Object;
	}

	/// <summary>The rebinding screen as the options scene holds it, enabled over a fresh ControllerManager.</summary>
	static RebindKeyGUIManager CreateScreen(bool a_KeyBoardSelected = true)
	{
		InputSystemTests.CreateControllerManager();
		GameObject l_Item = EngineHost.CreatePrefab("SchemeItem");
		GameObject l_Selection = new GameObject("Selection");
		l_Selection.transform.parent = l_Item.transform;
		ControlSchemeItem l_ItemScript = l_Item.AddComponent<ControlSchemeItem>();
		l_ItemScript.m_SelectionSprite = l_Selection.AddComponent<UISprite>();
		Focusable(l_Item);

		GameObject l_Object = new GameObject("RebindScreen");
		l_Object.SetActive(false);
		RebindKeyGUIManager l_Screen = l_Object.AddComponent<RebindKeyGUIManager>();
		l_Screen.m_ControlSchemeItem = l_Item;
		l_Screen.m_ControlSchemeItemList = new System.Collections.Generic.List<ControlSchemeItem>();
		l_Screen.m_SchemeListParent = new GameObject("Grid");
		l_Screen.m_SchemeListParent.AddComponent<UIGrid>();
		l_Screen.m_SchemeListSelectorControls = new GameObject("List").AddComponent<UIWidgetKeyboardControls>();
		l_Screen.m_CurrentSchemeLabel = Label("Current");
		l_Screen.m_ControlsManagerLabel = Label("Device");
		l_Screen.m_DeleteSchemeLabel = Label("Delete");
		l_Screen.m_AssignKeyDialogText = Label("Prompt");
		l_Screen.m_NewSchemeLabel = new GameObject("NewName").AddComponent<UIInput>();
		l_Screen.m_NewSchemePopUpParent = new GameObject("NewPopup");
		l_Screen.m_DeleteSchemePopupParent = new GameObject("DeletePopup");
		l_Screen.m_DeleteSchemePopupParent.SetActive(false);
		l_Screen.m_ControlsManagerObject = new GameObject("Controls");
		l_Screen.m_OpenControlsManagerButton = new GameObject("OpenControls");
		l_Screen.m_AssignKeyDialogBox = Focusable(new GameObject("Dialog"));
		l_Screen.m_AssignKeyDialogBox.SetActive(false);
		l_Screen.m_KeyBoardSelected = a_KeyBoardSelected;
		l_Object.SetActive(true);
		EngineHost.RunFrame();
		return l_Screen;
	}

	/// <summary>Adds an unlocked scheme and selects it.</summary>
	static ControlScheme AddScheme(RebindKeyGUIManager a_Screen)
	{
		a_Screen.OpenNewSchemeWindow();
		ControlScheme l_Scheme = new ControlScheme();
		l_Scheme.m_Name = a_Screen.m_NewSchemeLabel.value;
		l_Scheme.m_ID = 1;
		a_Screen.CreateNewScheme(l_Scheme);
		a_Screen.SelectScheme(a_Screen.m_ControlSchemeItemList[1]);
		return l_Scheme;
	}

	/// <summary>A rebind button for one action or axis slot, started on the next frame.</summary>
	static RebindKeyButton CreateButton(RebindKeyGUIManager a_Screen, int a_InputConstant, bool a_Alt, RebindKeyButton.ControlMethod a_Method)
	{
		GameObject l_Object = Focusable(new GameObject("Rebind"));
		RebindKeyButton l_Button = l_Object.AddComponent<RebindKeyButton>();
		l_Button.m_ControlNameLabel = Label("Name");
		l_Button.m_ControlKeyLabel = Label("Key");
		l_Button.m_JoystickButtonSprite = new GameObject("Sprite").AddComponent<UISprite>();
		l_Button.m_JoystickButtonAxisSprite = new GameObject("AxisSprite").AddComponent<UISprite>();
		l_Button.m_RebindManager = a_Screen;
		l_Button.m_InputConstant = a_InputConstant;
		l_Button.m_AltKey = a_Alt;
		l_Button.m_ControlMethod = a_Method;
		return l_Button;
	}

	/// <summary>A primary and alternate button pair, each pointing at the other.</summary>
	static RebindKeyButton[] CreatePair(RebindKeyGUIManager a_Screen, int a_InputConstant, RebindKeyButton.ControlMethod a_Method)
	{
		RebindKeyButton l_Primary = CreateButton(a_Screen, a_InputConstant, false, a_Method);
		RebindKeyButton l_Alt = CreateButton(a_Screen, a_InputConstant, true, a_Method);
		l_Primary.m_PrimaryKey = l_Alt;
		l_Alt.m_PrimaryKey = l_Primary;
		EngineHost.RunFrame();
		return new[] { l_Primary, l_Alt };
	}

	/// <summary>Opens the prompt, lets its input delay pass, then presses and releases a key.</summary>
	static void Rebind(RebindKeyButton a_Button, KeyCode a_Key)
	{
		a_Button.BeginRebind();
		EngineHost.RunFrames(15);
		InputSystemTests.Press(a_Key, true);
		InputSystemTests.Press(a_Key, false);
	}

	[Fact]
	public void SchemesAreListedSavedAppliedAndDeleted()
	{
		RebindKeyGUIManager l_Screen = CreateScreen();
		Assert.True(SchemeSaveLoadHelper.LoadOneScheme(0).m_DevTheme);
		Assert.Equal("Default (Locked)", l_Screen.m_CurrentSchemeLabel.text);
		l_Screen.OpenDeleteWindow();
		Assert.False(l_Screen.m_DeleteSchemePopupParent.activeSelf);

		ControlScheme l_Scheme = AddScheme(l_Screen);
		l_Scheme.AddNewInputBind((int)GameplayAction.Use, KeyCode.E, KeyCode.None);
		UIWidgetKeyboardControls l_First = l_Screen.m_ControlSchemeItemList[0].GetComponent<UIWidgetKeyboardControls>();
		UIWidgetKeyboardControls l_Second = l_Screen.m_ControlSchemeItemList[1].GetComponent<UIWidgetKeyboardControls>();
		Assert.Same(l_Second, l_First.m_SelectOnUp);
		Assert.Same(l_First, l_Second.m_SelectOnDown);
		l_Screen.SaveAndExit();

		Assert.Equal(1, LocalPlayerPrefs.GetInt("Scheme"));
		Assert.False(l_Screen.m_ControlsManagerObject.activeSelf);
		Assert.True(l_Screen.m_OpenControlsManagerButton.activeSelf);
		InputSystemTests.Press(KeyCode.E, true);
		Assert.True(ControllerManager.Instance.GetAnyButton((int)GameplayAction.Use));

		l_Screen.gameObject.SetActive(false);
		l_Screen.gameObject.SetActive(true);
		Assert.Equal(2, l_Screen.m_ControlSchemeItemList.Count);
		Assert.Equal("Scheme Number. 1", l_Screen.m_CurrentSchemeLabel.text);
		l_Screen.OpenDeleteWindow();
		Assert.True(l_Screen.m_DeleteSchemePopupParent.activeSelf);
		l_Screen.DeleteCurrentScheme();

		Assert.Null(SchemeSaveLoadHelper.LoadOneScheme(1));
		Assert.Single(l_Screen.m_ControlSchemeItemList);
		Assert.Equal("Default (Locked)", l_Screen.m_CurrentSchemeLabel.text);
		Assert.False(l_Screen.m_DeleteSchemePopupParent.activeSelf);
		LocalPlayerPrefs.DeleteKey("Scheme");
	}

	[Fact]
	public void KeyIsReboundDeletedAndKeptOnCancel()
	{
		RebindKeyGUIManager l_Screen = CreateScreen();
		ControlScheme l_Scheme = AddScheme(l_Screen);
		RebindKeyButton[] l_Pair = CreatePair(l_Screen, (int)GameplayAction.Use, RebindKeyButton.ControlMethod.KeyButton);
		Assert.Equal("Spacebar", l_Pair[0].m_ControlKeyLabel.text);

		Rebind(l_Pair[0], KeyCode.E);
		Assert.Equal(new[] { KeyCode.E, KeyCode.None }, l_Scheme.m_InputBindings[(int)GameplayAction.Use]);
		Assert.Equal("E", l_Pair[0].m_ControlKeyLabel.text);
		Assert.False(l_Screen.m_AssignKeyDialogBox.activeSelf);
		Rebind(l_Pair[1], KeyCode.E);
		Rebind(l_Pair[1], KeyCode.Q);
		Assert.Equal(new[] { KeyCode.E, KeyCode.Q }, l_Scheme.m_InputBindings[(int)GameplayAction.Use]);
		Rebind(l_Pair[0], KeyCode.Escape);
		Assert.False(l_Screen.m_AssignKeyDialogBox.activeSelf);
		Rebind(l_Pair[0], KeyCode.Delete);

		Assert.Equal(new[] { KeyCode.None, KeyCode.Q }, l_Scheme.m_InputBindings[(int)GameplayAction.Use]);
		Assert.Equal("Unassigned", l_Pair[0].m_ControlKeyLabel.text);
	}

	[Fact]
	public void LockedSchemeCannotBeRebound()
	{
		RebindKeyGUIManager l_Screen = CreateScreen();
		RebindKeyButton[] l_Pair = CreatePair(l_Screen, (int)GameplayAction.Use, RebindKeyButton.ControlMethod.KeyButton);

		Rebind(l_Pair[0], KeyCode.E);

		Assert.Equal(new[] { KeyCode.Space, KeyCode.None }, l_Screen.m_CurrentlySelectedScheme.m_InputBindings[(int)GameplayAction.Use]);
	}

	[Fact]
	public void PadButtonIsReboundWithAnEmptyAlternate()
	{
		RebindKeyGUIManager l_Screen = CreateScreen(false);
		ControlScheme l_Scheme = AddScheme(l_Screen);
		RebindKeyButton[] l_Pair = CreatePair(l_Screen, (int)GameplayAction.Use, RebindKeyButton.ControlMethod.KeyButton);

		Rebind(l_Pair[0], KeyCode.Joystick1Button3);

		Assert.Equal(new[] { JoystickButton.Y, JoystickButton.None }, l_Scheme.m_InputBindingsJoystick[(int)GameplayAction.Use]);
	}

	[Fact]
	public void MouseAxisIsReboundOverAKeyPairAxis()
	{
		RebindKeyGUIManager l_Screen = CreateScreen();
		ControlScheme l_Scheme = AddScheme(l_Screen);
		RebindKeyButton[] l_Pair = CreatePair(l_Screen, (int)GameplayAxis.Horizontal, RebindKeyButton.ControlMethod.Axis);

		l_Pair[1].BeginRebind();
		EngineHost.RunFrames(15);
		InputDevice.SetAxis("Mouse X", 1f);
		EngineHost.RunFrame();
		InputDevice.Clear();
		Rebind(l_Pair[0], KeyCode.A);
		InputSystemTests.Press(KeyCode.D, true);
		InputSystemTests.Press(KeyCode.D, false);

		Assert.Equal("Mouse X", l_Scheme.m_AxisBindingsAlt[(int)GameplayAxis.Horizontal]);
		Assert.Equal("Mouse Horizontal", l_Pair[1].m_ControlKeyLabel.text);
		Assert.Equal(new[] { KeyCode.A, KeyCode.D }, l_Scheme.m_FakeAxisBindings[(int)GameplayAxis.Horizontal]);
	}

	[Fact]
	public void ResetDefaultsUndoesUnsavedBindings()
	{
		RebindKeyGUIManager l_Screen = CreateScreen();
		RebindKeyButton[] l_Pair = CreatePair(l_Screen, (int)GameplayAction.Use, RebindKeyButton.ControlMethod.KeyButton);
		UnityJALVIBEXInputGroup l_Group = JALVIBEXInput.GetInputGroup(0);
		l_Group.Bind((int)GameplayAction.Use, new MultiKeyCode(KeyCode.X));

		l_Pair[0].ResetKeyboardMouseControlDefaults();
		InputSystemTests.Press(KeyCode.Space, true);

		Assert.True(l_Group.GetButton((int)GameplayAction.Use));
	}

	[Theory]
	[InlineData(KeyCode.Joystick2Button1)]
	[InlineData(KeyCode.F)]
	public void ControlsPanelShowsOnFirstInput(KeyCode a_Key)
	{
		InputSystemTests.CreateControllerManager();
		GameObject l_Panel = new GameObject("Controls");
		l_Panel.SetActive(false);
		RebindKeyChooseController l_Chooser = new GameObject("Chooser").AddComponent<RebindKeyChooseController>();
		l_Chooser.m_ControlsParent = l_Panel;
		EngineHost.RunFrame();
		Assert.False(l_Panel.activeSelf);

		InputSystemTests.Press(a_Key, true);

		Assert.True(l_Panel.activeSelf);
		Assert.False(l_Chooser.gameObject.activeSelf);
	}
}
