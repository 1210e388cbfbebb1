using UnityEngine;
using Xunit;

/// <summary>NGUI keyboard/controller focus on the start's menu: Escape to a link's parent, and the side picker.</summary>
public class KeyboardNavigationTests
{
	/// <summary>The start booted to its menu, with its UI camera that turns keys into OnKey messages.</summary>
	static void CreateUi()
	{
		MenuKit.Boot(new System.Collections.Generic.List<string>());
		// A back press the last world ended within its three-frame block stays marked (the static outlives the reset):
		// the game's own block runs out here.
		UIWidgetKeyboardControls.SetBackKeyJustPressed();
		EngineHost.RunFrames(4);
	}

	/// <summary>Presses and releases a key over two frames.</summary>
	static void Tap(KeyCode a_Key)
	{
		InputSystemTests.Press(a_Key, true);
		InputSystemTests.Press(a_Key, false);
	}

	[Fact]
	public void EscapeOnALinkWithAParentSelectsTheParent()
	{
		CreateUi();
		UIWidgetKeyboardControls l_CustomMatch = MenuKit.Find("CustomMatchButton").GetComponent<UIWidgetKeyboardControls>();
		MenuKit.Find("MultiplayerButton").GetComponent<UIWidgetKeyboardControls>().m_Parent = l_CustomMatch;
		MenuKit.Play("frames 2\npress DownArrow");
		Assert.Equal("MultiplayerButton", UICamera.selectedObject.name);

		MenuKit.Play("press Escape");

		Assert.Same(l_CustomMatch.gameObject, UICamera.selectedObject);
		Assert.True(MenuKit.Find("Root").activeSelf);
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
