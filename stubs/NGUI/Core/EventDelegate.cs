// Stand-in for NGUI's EventDelegate: a callback or a (target, method name) pair that lists of UI events run.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One entry of an NGUI event list: either a delegate, or a MonoBehaviour and the name of a method
/// without parameters on it (what the inspector stores).
/// </summary>
[System.Serializable]
public class EventDelegate
{
	/// <summary>The parameterless callback type NGUI's event lists hold.</summary>
	public delegate void Callback();

	[SerializeField] MonoBehaviour m_Target;
	[SerializeField] string m_MethodName;

	Callback m_Callback;

	/// <summary>An empty entry.</summary>
	public EventDelegate() { }

	/// <summary>An entry that calls a_Call.</summary>
	public EventDelegate(Callback a_Call)
	{
		m_Callback = a_Call;
		m_Target = a_Call != null ? a_Call.Target as MonoBehaviour : null;
		m_MethodName = a_Call != null ? a_Call.Method.Name : null;
	}

	/// <summary>An entry that calls the method a_MethodName (no parameters, any visibility) on a_Target.</summary>
	public EventDelegate(MonoBehaviour a_Target, string a_MethodName)
	{
		m_Target = a_Target;
		m_MethodName = a_MethodName;
	}

	/// <summary>True when there is something to call (a destroyed target counts as nothing).</summary>
	public bool isValid
	{
		get
		{
			if (m_Callback != null)
			{
				return !(m_Callback.Target is Object) || (Object)m_Callback.Target != null;
			}
			return m_Target != null && !string.IsNullOrEmpty(m_MethodName);
		}
	}

	/// <summary>Calls the target; false when there was nothing to call.</summary>
	public bool Execute()
	{
		if (!isValid)
		{
			return false;
		}
		if (m_Callback != null)
		{
			m_Callback();
			return true;
		}
		MethodInfo _Method = null;
		for (System.Type _Type = m_Target.GetType(); _Type != null && _Method == null; _Type = _Type.BaseType)
		{
			_Method = _Type.GetMethod(m_MethodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
		}
		if (_Method == null)
		{
			Debug.LogError("Could not find method '" + m_MethodName + "' on " + m_Target.GetType());
			return false;
		}
		_Method.Invoke(_Method.IsStatic ? null : m_Target, null);
		return true;
	}

	/// <summary>Runs every entry of the list in order; an exception in one is logged and the rest still run.</summary>
	public static void Execute(List<EventDelegate> a_List)
	{
		if (a_List == null)
		{
			return;
		}
		for (int i = 0; i < a_List.Count; )
		{
			EventDelegate _Del = a_List[i];
			if (_Del != null)
			{
				try
				{
					_Del.Execute();
				}
				catch (System.Exception _Ex)
				{
					Debug.LogError((_Ex.InnerException ?? _Ex).ToString());
				}
				if (i >= a_List.Count)
				{
					break;
				}
				if (a_List[i] != _Del)
				{
					continue;
				}
			}
			++i;
		}
	}

	/// <summary>Appends a_Call to the list unless it is already there; returns its entry.</summary>
	public static EventDelegate Add(List<EventDelegate> a_List, Callback a_Call)
	{
		if (a_List == null)
		{
			Debug.LogWarning("Attempting to add a callback to a list that's null");
			return null;
		}
		foreach (EventDelegate _Del in a_List)
		{
			if (_Del != null && _Del.m_Callback != null && _Del.m_Callback.Equals(a_Call))
			{
				return _Del;
			}
		}
		EventDelegate _New = new EventDelegate(a_Call);
		a_List.Add(_New);
		return _New;
	}
}
