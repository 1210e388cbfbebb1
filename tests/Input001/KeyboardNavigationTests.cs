using UnityEngine;
using Xunit;

/// <summary>NGUI keyboard/controller focus moving between widgets, back handling and fallback, gamepad button events and the side picker.</summary>
public class KeyboardNavigationTests
{
	/// <summary>A fresh engine with the UI camera that turns keys into OnKey messages.</summary>
	static void CreateUi()
	{
		EngineHost.Reset();
		InputDevice.Clear();
		new GameObject("UI Camera").AddComponent<UICamera>();
		// A back press the last world ended within its three-frame block stays marked (the static outlives the reset):
		// the game's own block runs out here.
		UIWidgetKeyboardControls.SetBackKeyJustPressed();
		EngineHost.RunFrames(4);
	}

	/// <summary>A focusable widget; a_Setup sets its inspector fields before it is enabled.</summary>
	static UIWidgetKeyboardControls Widget(string a_Name, System.Action<UIWidgetKeyboardControls> a_Setup = null)
	{
		GameObject l_Object = new GameObject(a_Name);
		l_Object.SetActive(false);
		l_Object.AddComponent<BoxCollider>();
		UIWidgetKeyboardControls l_Widget = l_Object.AddComponent<UIWidgetKeyboardControls>();
		if (a_Setup != null)
		{
			a_Setup(l_Widget);
		}
		l_Object.SetActive(true);
		return l_Widget;
	}

	/// <summary>Presses and releases a key over two frames.</summary>
	static void Tap(KeyCode a_Key)
	{
		InputSystemTests.Press(a_Key, true);
		InputSystemTests.Press(a_Key, false);
	}

	[Fact]
	public void EscapeGoesToTheParentThenToTheNewestBackHandler()
	{
		CreateUi();
		UIWidgetKeyboardControls l_Menu = Widget("Menu");
		UIWidgetKeyboardControls l_Child = Widget("Child", a_W => a_W.m_Parent = l_Menu);
		UIWidgetKeyboardControls l_Target = Widget("Target");
		UIWidgetKeyboardControls l_OldTarget = Widget("OldTarget");
		Widget("OldBack", a_W => { a_W.m_SelectOnCancel = true; a_W.m_SelectOnClick = l_OldTarget; });
		Widget("Back", a_W => { a_W.m_SelectOnCancel = true; a_W.m_SelectOnClick = l_Target; });
		l_Child.SelectWidgetKeyboardControls();

		Tap(KeyCode.Escape);
		Assert.Same(l_Menu.gameObject, UICamera.selectedObject);
		Tap(KeyCode.Escape);
		Assert.Same(l_Target.gameObject, UICamera.selectedObject);
		l_Target.gameObject.SetActive(false);
		EngineHost.RunFrames(3);

		Assert.Same(l_Menu.gameObject, UICamera.selectedObject);
	}

	[Theory]
	[InlineData(true, "c", true)]
	[InlineData(false, "a", false)]
	public void SidePickerStepsWithTheArrowsAndWrapsOrStops(bool a_LoopAround, string a_AfterLeft, bool a_PrevArrowEnabled)
	{
		CreateUi();
		GameObject l_Object = new GameObject("Picker");
		l_Object.SetActive(false);
		UISideSelectionList l_Picker = l_Object.AddComponent<UISideSelectionList>();
		l_Picker.m_PossibleOptions = new System.Collections.Generic.List<string> { "a", "b", "c" };
		l_Picker.m_LoopAround = a_LoopAround;
		l_Picker.m_SelectedLabel = new GameObject("Label").AddComponent<UILabel>();
		l_Picker.m_PrevButton = new GameObject("Prev");
		l_Picker.m_PrevButton.AddComponent<BoxCollider>();
		l_Object.AddComponent<BoxCollider>();
		l_Object.SetActive(true);
		UICamera.selectedObject = l_Object;

		Tap(KeyCode.RightArrow);
		Assert.Equal("b", l_Picker.m_SelectedLabel.text);
		Tap(KeyCode.LeftArrow);
		Tap(KeyCode.LeftArrow);

		Assert.Equal(a_AfterLeft, l_Picker.value);
		Assert.Equal(a_PrevArrowEnabled, l_Picker.m_PrevButton.GetComponent<Collider>().enabled);
	}
}
