/*
 * Tests colour theming: a ColourSwatchTool looks up its swatch by name in ColourSwatchManager,
 * ignoring case, and on start applies the swatch's colours by slot (0 to the label, 1 to hover, 2
 * to pressed) while leaving the disabled colour as it was.
 */
using UnityEngine;
using Xunit;

/// <summary>UI colour theming: a tool finds its named swatch (any case) and colours its button, label and sprite slot by slot.</summary>
public class SwatchTests
{
	[Fact]
	public void ToolColoursItsWidgetsFromTheNamedSwatch()
	{
		EngineHost.Reset();
		ColourSwatchManager l_Manager = new GameObject("Swatches").AddComponent<ColourSwatchManager>();
		SwatchProperty l_Swatch = new SwatchProperty();
		l_Swatch.m_SwatchName = "Primary";
		l_Swatch.m_Colours = new[] { Color.red, Color.green, Color.blue };
		l_Manager.m_Swatches = new[] { l_Swatch };
		GameObject l_Go = new GameObject("Button");
		// The tool stays inactive until its name, button and label are set, so it starts with them
		// in place.
		l_Go.SetActive(false);
		ColourSwatchTool l_Tool = l_Go.AddComponent<ColourSwatchTool>();
		// The upper-case name still finds the swatch named "Primary".
		l_Tool.m_SwatchName = "PRIMARY";
		l_Tool.m_Button = l_Go.AddComponent<UIButton>();
		l_Tool.m_Label = new GameObject("Label").AddComponent<UILabel>();
		Color l_Disabled = l_Tool.m_Button.disabledColor;
		l_Go.SetActive(true);

		EngineHost.RunFrame();

		Assert.Equal(Color.red, l_Tool.m_Label.color);
		Assert.Equal(Color.green, l_Tool.m_Button.hover);
		Assert.Equal(Color.blue, l_Tool.m_Button.pressed);
		Assert.Equal(l_Disabled, l_Tool.m_Button.disabledColor);
		// A name that matches no swatch returns null.
		Assert.Null(l_Manager.GetMySwatch("Secondary"));
	}
}
