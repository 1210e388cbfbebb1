/*
 * Combines up to two IAxis sources into one value, negating either one on request and adding the
 * results. Names passed as strings become RealAxis readers of Unity input axes. GetAxis and
 * GetAxisRaw follow the same rule and differ only in which method they call on each source.
 */
using UnityEngine;

public class MultiAxis
{
	private IAxis m_PrimaryAxis;
	private bool m_InvertPrimaryAxis;
	private IAxis m_SecondaryAxis;
	private bool m_InvertSecondaryAxis;

	/// <summary>
	/// Watch the parameter order: here and in the next constructor both invert flags come before
	/// the secondary axis name, whereas in the other two each flag follows its own axis.
	/// </summary>
	public MultiAxis(string a_PrimaryAxisName, bool a_InvertPrimaryAxis, bool a_InvertSecondaryAxis, string a_SecondaryAxisName)
	{
		m_PrimaryAxis = new RealAxis(a_PrimaryAxisName);
		m_InvertPrimaryAxis = a_InvertPrimaryAxis;
		m_SecondaryAxis = new RealAxis(a_SecondaryAxisName);
		m_InvertSecondaryAxis = a_InvertSecondaryAxis;
	}

	public MultiAxis(IAxis a_PrimaryAxis, bool a_InvertPrimaryAxis, bool a_InvertSecondaryAxis, string a_SecondaryAxisName)
	{
		m_PrimaryAxis = a_PrimaryAxis;
		m_InvertPrimaryAxis = a_InvertPrimaryAxis;
		m_SecondaryAxis = new RealAxis(a_SecondaryAxisName);
		m_InvertSecondaryAxis = a_InvertSecondaryAxis;
	}
	
	public MultiAxis(string a_PrimaryAxisName, bool a_InvertPrimaryAxis, IAxis a_SecondaryAxis, bool a_InvertSecondaryAxis)
	{
		m_PrimaryAxis = new RealAxis(a_PrimaryAxisName);
		m_InvertPrimaryAxis = a_InvertPrimaryAxis;
		m_SecondaryAxis = a_SecondaryAxis;
		m_InvertSecondaryAxis = a_InvertSecondaryAxis;
	}

	public MultiAxis(IAxis a_PrimaryAxis, bool a_InvertPrimaryAxis, IAxis a_SecondaryAxis, bool a_InvertSecondaryAxis)
	{
		m_PrimaryAxis = a_PrimaryAxis;
		m_InvertPrimaryAxis = a_InvertPrimaryAxis;
		m_SecondaryAxis = a_SecondaryAxis;
		m_InvertSecondaryAxis = a_InvertSecondaryAxis;
	}

	/// <summary>
	/// A null source contributes 0. With inversion on, a primary of 0.5 plus an uninverted
	/// secondary of 0.3 gives -0.5 + 0.3 = -0.2; with only an inverted secondary present, 0.3 gives
	/// -0.3.
	/// </summary>
	public float GetAxis()
	{
		float returnValue = 0.0f;
		if(m_PrimaryAxis != null)
		{
			if(m_InvertPrimaryAxis)
			{
				returnValue = -m_PrimaryAxis.GetAxis();
			}
			else
			{
				returnValue = m_PrimaryAxis.GetAxis();
			}
		}
		if(m_SecondaryAxis != null)
		{
			if(m_InvertSecondaryAxis)
			{
				returnValue -= m_SecondaryAxis.GetAxis();
			}
			else
			{
				returnValue += m_SecondaryAxis.GetAxis();
			}
		}
		return returnValue;
	}

	public float GetAxisRaw()
	{
		float returnValue = 0.0f;
		if(m_PrimaryAxis != null)
		{
			if(m_InvertPrimaryAxis)
			{
				returnValue = -m_PrimaryAxis.GetAxisRaw();
			}
			else
			{
				returnValue = m_PrimaryAxis.GetAxisRaw();
			}
		}
		if(m_SecondaryAxis != null)
		{
			if(m_InvertSecondaryAxis)
			{
				returnValue -= m_SecondaryAxis.GetAxisRaw();
			}
			else
			{
				returnValue += m_SecondaryAxis.GetAxisRaw();
			}
		}
		return returnValue;
	}

	/// <summary>
	/// Wraps the controller's two mapped sources in one DualAxisOrButtonAxis, used as the primary
	/// axis with no secondary, so a_InvertAxis flips the whole result.
	/// </summary>
	public static MultiAxis GetMultiAxisFromJoystickButtons(JoystickController a_JoystickController, JoystickButton a_PositiveButton, JoystickButton a_NegativeButton, bool a_InvertAxis = false)
	{
		AxisOrButton pAxisOrButton = a_JoystickController.GetAxisOrButton(a_PositiveButton);
		AxisOrButton nAxisOrButton = a_JoystickController.GetAxisOrButton(a_NegativeButton);
		return new MultiAxis(
			new DualAxisOrButtonAxis(
				pAxisOrButton
				,nAxisOrButton)
			,a_InvertAxis
			,(IAxis)null
			,false);
	}

	public override string ToString()
	{
		return base.ToString();
	}
}
