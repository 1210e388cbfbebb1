using UnityEngine;

/// <summary>
/// Simple example script showing how the listed items can be equipped with a random quality and level on start.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	/// <summary>
	/// Equips each listed item with a random quality and level, then removes this script. IDs that
	/// cannot be found only log a warning.
	/// </summary>
	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();

			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			int maxType = 12; // NGUI allows for up to 12 custom quality types

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];

				InvBaseItem baseItem = InvDatabase.FindByID(id);

				if (baseItem != null)
				{
					InvGameItem item = new InvGameItem(id, baseItem);
					// Random.Range with int arguments excludes the upper bound, so quality is 0 to
					// 11.
					item.quality = (InvGameItem.Quality)Random.Range(0, maxType);
					item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
					eq.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}

		// Runs even when the list is empty, so the component always removes itself after Start.
		Destroy(this);
	}
}
