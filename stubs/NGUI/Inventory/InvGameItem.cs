// Stand-in for NGUI's example inventory InvGameItem: one item instance with a quality and a level.
using UnityEngine;

/// <summary>An item instance made from an InvBaseItem, with a quality and a level.</summary>
[System.Serializable]
public class InvGameItem
{
	/// <summary>Item quality, worst to best (12 kinds).</summary>
	public enum Quality
	{
		Broken,
		Cursed,
		Damaged,
		Worn,
		Sturdy,
		Polished,
		Improved,
		Crafted,
		Superior,
		Enchanted,
		Epic,
		Legendary,
		_LastDoNotUse,
	}

	[SerializeField] int m_BaseItemID = 0;
	InvBaseItem m_BaseItem;

	/// <summary>The item's quality.</summary>
	public Quality quality = Quality.Sturdy;
	/// <summary>The item's level.</summary>
	public int itemLevel = 1;

	/// <summary>An item of kind a_BaseItem, remembered under a_ID.</summary>
	public InvGameItem(int a_ID, InvBaseItem a_BaseItem)
	{
		m_BaseItemID = a_ID;
		m_BaseItem = a_BaseItem;
	}

	/// <summary>The item kind (looked up by id when not known).</summary>
	public InvBaseItem baseItem
	{
		get
		{
			if (m_BaseItem == null)
			{
				m_BaseItem = InvDatabase.FindByID(m_BaseItemID);
			}
			return m_BaseItem;
		}
	}
}
