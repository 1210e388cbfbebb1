// Stand-in for NGUI's example inventory InvBaseItem: one kind of item in an item database.
using UnityEngine;

/// <summary>An item kind: its id in its database, name, equipment slot and level range.</summary>
[System.Serializable]
public class InvBaseItem
{
	/// <summary>Where the item is worn.</summary>
	public enum Slot
	{
		None,
		Weapon,
		Shield,
		Body,
		Shoulders,
		Bracers,
		Boots,
		Trinket,
		_LastDoNotUse,
	}

	/// <summary>The item's id within its database (the low 16 bits of a full id).</summary>
	public int id16;
	/// <summary>The item's name.</summary>
	public string name;
	/// <summary>Where the item is worn.</summary>
	public Slot slot = Slot.None;
	/// <summary>Lowest level an instance of this item can have.</summary>
	public int minItemLevel = 1;
	/// <summary>Highest level an instance of this item can have.</summary>
	public int maxItemLevel = 50;
}
