/*
 * Reads a named Unity input axis, either smoothed through GetAxis or raw through GetAxisRaw.
 */
using UnityEngine;

public class RealAxis : IAxis
{
	public string m_AxisName;

	public RealAxis(string a_AxisName)
	{
		m_AxisName = a_AxisName;
	}

	public float GetAxis()
	{
		return Input.GetAxis(m_AxisName);
	}

	public float GetAxisRaw()
	{
		return Input.GetAxisRaw(m_AxisName);
	}
}
