using UnityEngine;
using System;

/// <summary>
/// A logged game action, stamped with the seconds since the game's start time.
/// </summary>
public class SCCAction
{
	public string m_ActionString; // Some string that represents the action that was taken
	public double m_TimeOfEvent; // This is the time, in seconds, of the action.
	public SCCAction(string a_ActionString)
	{
		m_ActionString = a_ActionString;
		m_TimeOfEvent= DateTime.UtcNow.Subtract(GameManager.GetInstance().StartTime).TotalSeconds;
	}
	
	/// <summary>
	/// Parameterless constructor so the XML serializer can create instances.
	/// </summary>
	public SCCAction()
	{
		m_TimeOfEvent= DateTime.UtcNow.Subtract(GameManager.GetInstance().StartTime).TotalSeconds;
	}
	
	public override string ToString()
	{
		return m_ActionString;
	}
}
