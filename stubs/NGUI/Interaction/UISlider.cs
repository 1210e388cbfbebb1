// Stand-in for NGUI's UISlider: a progress bar the player moves with the arrow keys once selected, by keys or a press (no dragging here).
using UnityEngine;

/// <summary>A progress bar the player can move.</summary>
public class UISlider : UIProgressBar
{
	/// <summary>NGUI message: a press selects the slider, as NGUI selects the pressed object.</summary>
	void OnPress(bool a_Pressed)
	{
		if (a_Pressed)
		{
			UICamera.selectedObject = gameObject;
		}
	}

	/// <summary>
	/// NGUI message: an arrow key along the fill direction moves the value one step (an eighth when
	/// there are no steps): towards the filled end for Right on LeftToRight, Up on BottomToTop, Down on
	/// TopToBottom and Left on RightToLeft, the other way for the opposite key.
	/// </summary>
	protected void OnKey(KeyCode a_Key)
	{
		if (!enabled)
		{
			return;
		}
		float _Step = numberOfSteps > 1 ? 1f / (numberOfSteps - 1) : 0.125f;
		KeyCode _Up;
		KeyCode _Down;
		switch (fillDirection)
		{
			case FillDirection.LeftToRight: _Up = KeyCode.RightArrow; _Down = KeyCode.LeftArrow; break;
			case FillDirection.RightToLeft: _Up = KeyCode.LeftArrow; _Down = KeyCode.RightArrow; break;
			case FillDirection.BottomToTop: _Up = KeyCode.UpArrow; _Down = KeyCode.DownArrow; break;
			default: _Up = KeyCode.DownArrow; _Down = KeyCode.UpArrow; break;
		}
		if (a_Key == _Up)
		{
			value = m_Value + _Step;
		}
		else if (a_Key == _Down)
		{
			value = m_Value - _Step;
		}
	}
}
