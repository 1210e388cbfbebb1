/*
 * Builds one signed axis from two AxisOrButton sources by subtracting the negative side's current
 * value from the positive side's.
 */
using UnityEngine;

public class DualAxisOrButtonAxis: IAxis
{
	public AxisOrButton m_PositiveAxisOrButton;
	public AxisOrButton m_NegativeAxisOrButton;

	public DualAxisOrButtonAxis(AxisOrButton a_PositiveAxisOrButton, AxisOrButton a_NegativeAxisOrButtton)
	{
		m_PositiveAxisOrButton = a_PositiveAxisOrButton;
		m_NegativeAxisOrButton = a_NegativeAxisOrButtton;
	}
	
	public float GetAxis()
	{
		return GetAxisRaw ();
	}
	
	/// <summary>
	/// A null side adds nothing; for example, positive 0.8 and negative 0.3 give 0.5, and GetAxis
	/// returns this same unsmoothed value.
	/// </summary>
	public float GetAxisRaw()
	{
		float returnValue = 0.0f;
		if(m_PositiveAxisOrButton != null)
		{
			returnValue += m_PositiveAxisOrButton.CurrentAxisValue;
		}
		if(m_NegativeAxisOrButton != null)
		{
			returnValue -= m_NegativeAxisOrButton.CurrentAxisValue;
		}
		
		return returnValue;
	}
}
