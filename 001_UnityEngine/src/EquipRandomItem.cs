using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Simple example script showing how a random piece of equipment can be generated when this object is clicked on.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick()
	{
		if (equipment == null) return;
		// Only the first database is used. The item's list position is passed to InvGameItem as
		// its id.
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		int maxType = 12; // NGUI allows for up to 12 custom quality types
		// The upper bound is excluded, so the index is always a valid position in the list.
		int index = Random.Range(0, items.Count);
		InvBaseItem item = items[index];

		InvGameItem newItem = new InvGameItem(index, item);
		newItem.quality = (InvGameItem.Quality)Random.Range(0, maxType);
		newItem.itemLevel = NGUITools.RandomRange(item.minItemLevel, item.maxItemLevel);
		equipment.Equip(newItem);
	}
}
