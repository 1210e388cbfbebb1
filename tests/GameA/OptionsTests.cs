using UnityEngine;
using Xunit;

/// <summary>Option screens: control scheme and cross-play choices read and write the user settings; the constant mover.</summary>
public class OptionsTests
{
	[Fact]
	public void ControlAndCrossPlayChoicesFollowTheirOptionRows()
	{
		EngineHost.Reset();
		ControlTypes l_Control = UserSettings.ControlType;
		bool l_CrossPlay = UserSettings.CrossPlayEnabled;
		UserSettings.ControlType = ControlTypes.PRECISION;
		UserSettings.CrossPlayEnabled = false;
		GameObject l_ControlGo = new GameObject("Control");
		l_ControlGo.SetActive(false);
		MultiplayerOptionGUI l_ControlRow = l_ControlGo.AddComponent<MultiplayerOptionGUI>();
		l_ControlRow.m_Choices = new[] { "Slingshot", "Inverted slingshot", "Precision", "Inverted precision" };
		l_ControlGo.AddComponent<ControlTypeSwitcher>();
		GameObject l_CrossGo = new GameObject("CrossPlay");
		l_CrossGo.SetActive(false);
		MultiplayerOptionGUI l_CrossRow = l_CrossGo.AddComponent<MultiplayerOptionGUI>();
		l_CrossRow.m_Choices = new[] { "On", "Off" };
		l_CrossGo.AddComponent<CrossPlaySwitcher>();

		l_ControlGo.SetActive(true);
		l_CrossGo.SetActive(true);
		Assert.Equal(2, l_ControlRow.m_CurrSelectedIndex);
		Assert.Equal(1, l_CrossRow.m_CurrSelectedIndex);
		l_ControlRow.MoveRight();
		l_CrossRow.MoveLeft();

		Assert.Equal(ControlTypes.IPRECISION, UserSettings.ControlType);
		Assert.True(UserSettings.IsInvertedControlType);
		Assert.True(UserSettings.CrossPlayEnabled);
		UserSettings.ControlType = l_Control;
		UserSettings.CrossPlayEnabled = l_CrossPlay;
	}

	[Theory]
	[InlineData(false, 1f, 0f)]
	[InlineData(true, 0f, 1f)]
	public void MoverGoesAlongItsFacingUnlessAbsolute(bool a_Absolute, float a_X, float a_Z)
	{
		EngineHost.Reset();
		GameObject l_Go = new GameObject("Mover");
		l_Go.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		DumbMoveTransform l_Mover = l_Go.AddComponent<DumbMoveTransform>();
		l_Mover.velocity = new Vector3(0f, 0f, 1f);
		l_Mover.absolute = a_Absolute;

		EngineHost.RunFrames(10);

		Vector3 l_Step = l_Go.transform.position.normalized;
		Assert.Equal(a_X, l_Step.x, 3);
		Assert.Equal(a_Z, l_Step.z, 3);
	}
}
