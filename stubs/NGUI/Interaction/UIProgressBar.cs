// Stand-in for NGUI's UIProgressBar: a 0..1 value with steps, a fill direction and an onChange list.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A bar showing a value from 0 to 1 by filling its foreground.</summary>
public class UIProgressBar : UIWidgetContainer
{
	/// <summary>The way the bar fills.</summary>
	public enum FillDirection
	{
		LeftToRight,
		RightToLeft,
		BottomToTop,
		TopToBottom,
	}

	/// <summary>The bar whose onChange list is running.</summary>
	public static UIProgressBar current;

	/// <summary>The way the bar fills.</summary>
	public FillDirection fillDirection = FillDirection.LeftToRight;
	/// <summary>Number of values the bar snaps to (0 or 1 = no snapping).</summary>
	public int numberOfSteps = 0;
	/// <summary>Run when the value changes while the bar is active.</summary>
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected float m_Value = 1f;

	/// <summary>The value, 0..1, snapped to the steps.</summary>
	public float value
	{
		get
		{
			if (numberOfSteps > 1)
			{
				return Mathf.Round(m_Value * (numberOfSteps - 1)) / (numberOfSteps - 1);
			}
			return m_Value;
		}
		set
		{
			float _New = Mathf.Clamp01(value);
			if (m_Value == _New)
			{
				return;
			}
			float _Before = this.value;
			m_Value = _New;
			if (_Before == this.value)
			{
				return;
			}
			if (current == null && NGUITools.GetActive(this))
			{
				current = this;
				try
				{
					EventDelegate.Execute(onChange);
				}
				finally
				{
					current = null;
				}
			}
		}
	}
}
