// Stand-in for NGUI's example inventory InvDatabase: a list of item kinds, found by a 32-bit id.
using System.Collections.Generic;
using UnityEngine;

/// <summary>An item database; the enabled databases are listed in InvDatabase.list.</summary>
public class InvDatabase : MonoBehaviour
{
	static readonly List<InvDatabase> m_List = new List<InvDatabase>();

	/// <summary>This database's id (the high 16 bits of a full item id).</summary>
	public int databaseID = 0;
	/// <summary>The item kinds.</summary>
	public List<InvBaseItem> items = new List<InvBaseItem>();

	/// <summary>The enabled databases.</summary>
	public static InvDatabase[] list { get { return m_List.ToArray(); } }

	void OnEnable()
	{
		m_List.Add(this);
	}

	void OnDisable()
	{
		m_List.Remove(this);
	}

	/// <summary>The item with full id a_ID32 (database id in the high 16 bits), or null.</summary>
	public static InvBaseItem FindByID(int a_ID32)
	{
		int _DatabaseID = a_ID32 >> 16;
		int _ItemID = a_ID32 & 0xFFFF;
		foreach (InvDatabase _Database in m_List)
		{
			if (_Database.databaseID != _DatabaseID)
			{
				continue;
			}
			foreach (InvBaseItem _Item in _Database.items)
			{
				if (_Item.id16 == _ItemID)
				{
					return _Item;
				}
			}
		}
		return null;
	}
}
