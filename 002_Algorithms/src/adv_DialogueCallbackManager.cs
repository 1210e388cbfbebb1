using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Routes dialogue objective tags to scripts watching them; each tag holds a list of callbacks.
/// </summary>
[AddComponentMenu("Adventure Framework/Managers/Dialogue Callback Manager")]
public class adv_DialogueCallbackManager : MonoBehaviour
{
	#region public references
	public static adv_DialogueCallbackManager 
		m_DlgCallbackManager = null;
	#endregion

	#region private members
	
	/// <summary>
	/// 	The Database of Callbacks - 
	///		the string identifier is the identifier for the object -- in
	///		the case of customobjects it will be the unique key,
	///		for worldobjects, it will be of the form Level.WorldObjID
	/// </summary>
	private Dictionary<string, List<Action<int, bool>>> m_CallbackDB;
	
	#endregion

	void 
	Awake()
	{	
		// A second instance leaves the static untouched and never builds its own table.
		if(m_DlgCallbackManager != null 
			&& m_DlgCallbackManager != this)
		{
			return;
		}
		
		m_DlgCallbackManager = this;
		// Built only here, so calls on an instance that skipped this hit a null table.
		m_CallbackDB = 
			new Dictionary<string, List<Action<int, bool>>>();
	}
	
	/// <summary>
	/// 	callback for when the player interacts with the object
	/// </summary>
	/// <param name='a_ObjectID'>the identifying string of the object</param>
	public void
	Interacted(string a_ObjectID)
	{
		// Unwatched tags are ignored.
		if(m_CallbackDB.ContainsKey(a_ObjectID))
		{
			foreach(Action<int, bool> l_Action
						in new List<Action<int, bool>>(m_CallbackDB[a_ObjectID]))
			{
				// Every watcher receives (1, false). A watcher may add or remove on this tag
				// inside the call; the loop runs over a copy of the list taken beforehand.
				l_Action(1, false);
			}
		}
	}
	
	/// <summary>
	/// Add watch for objectID, used for watching callbacks
	/// </summary>
	/// <param name='a_ObjectID'>ObjectID.</param>
	/// <param name='a_Callback'>A callback.</param>
	public void
	AddWatch(string a_ObjectID, Action<int, bool> a_Callback)
	{
		if(!m_CallbackDB.ContainsKey(a_ObjectID))
		{// callback doesn't already exist
			m_CallbackDB.Add (a_ObjectID, 
				new List<Action<int, bool>>());
		}
		// Contains compares delegates by target and method, so the same handler is stored once per
		// tag.
		if(!m_CallbackDB[a_ObjectID].Contains(a_Callback))
		{// callback isn't already in the list
			m_CallbackDB[a_ObjectID].Add(a_Callback);
		}
	}
	
	/// <summary>
	/// Removes the object's callback watch.
	/// </summary>
	/// <param name='a_ObjectID'>A object I.</param>
	/// <param name='a_Callback'>A callback.</param>
	public void
	RemoveWatch(string a_ObjectID, Action<int, bool> a_Callback)
	{
		if(m_CallbackDB.ContainsKey(a_ObjectID)
			&& m_CallbackDB[a_ObjectID].Contains(a_Callback))
		{
			// The tag's list stays in the table even when it becomes empty.
			m_CallbackDB[a_ObjectID].Remove(a_Callback);
		}
	}
}
