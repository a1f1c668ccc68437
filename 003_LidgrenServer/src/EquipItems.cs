using UnityEngine;

/// <summary>
/// Equip items on start, if possible.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	/// <summary>
	/// Runs once on start: each listed ID gets a fresh item with random quality and level and is
	/// equipped. IDs not found in the database log a warning and are skipped.
	/// </summary>
	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			int maxQuality = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				InvBaseItem baseItem = InvDatabase.FindByID(id);

				if (baseItem != null)
				{
					InvGameItem newItem = new InvGameItem(id, baseItem);
					// Integer Random.Range excludes its upper bound, so quality is 0 to 11.
					newItem.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);
					newItem.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

					// Equip the item which in turn adds it to the inventory and destroys the original (if any)
					eq.Equip(newItem);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}
		// Reached even when itemIDs is null or empty, so this component is always removed after
		// Start.
		Destroy(this);
	}
}
