using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Same pattern as the dialogue callback manager, kept apart for interactions with world objects.
/// </summary>
[AddComponentMenu("Adventure Framework/Managers/Interact Callback Manager")]
public class adv_InteractCallbackManager : MonoBehaviour
{
	#region public references
	public static adv_InteractCallbackManager 
		m_InteractManager = null;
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
		// Later instances return early, leaving their own table null.
		if(m_InteractManager != null 
			&& m_InteractManager != this)
		{
			return;
		}
		
		m_InteractManager = this;
		// Only the registered instance gets a table.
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
		// IDs nobody watches are ignored.
		if(m_CallbackDB.ContainsKey(a_ObjectID))
		{
			foreach(Action<int, bool> l_Action
						in m_CallbackDB[a_ObjectID])
			{
				// Watchers always receive (1, false); changing this ID's list from inside a
				// callback breaks the loop.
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
		// Duplicate adds of an equal delegate are ignored, so one remove undoes any number of
		// adds.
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
			// Empty lists are kept under their ID.
			m_CallbackDB[a_ObjectID].Remove(a_Callback);
		}
	}
}
