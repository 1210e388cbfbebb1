// Stand-in for NGUI's example inventory InvEquipment: the items a character wears, one per slot.
using UnityEngine;

/// <summary>The items worn by a character, one per slot.</summary>
public class InvEquipment : MonoBehaviour
{
	InvGameItem[] m_Items;

	/// <summary>Wears a_Item in its slot; returns the item it replaced, or a_Item itself when it has no slot.</summary>
	public InvGameItem Equip(InvGameItem a_Item)
	{
		if (a_Item == null || a_Item.baseItem == null || a_Item.baseItem.slot == InvBaseItem.Slot.None)
		{
			return a_Item;
		}
		if (m_Items == null)
		{
			m_Items = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse - 1];
		}
		int _Index = (int)a_Item.baseItem.slot - 1;
		InvGameItem _Previous = m_Items[_Index];
		m_Items[_Index] = a_Item;
		return _Previous;
	}
}
