using UnityEngine;

/// <summary>
/// Example script showing how to equip a random item when the user clicks on the attached object.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	/// <summary>
	/// Draws only from the first database's list. Does nothing when no equipment is set or that
	/// list is empty.
	/// </summary>
	void OnClick ()
	{
		if (equipment == null) return;
		var items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		int maxQuality = 12;
		int index = Random.Range(0, items.Count);
		var newItem = items[index];
		InvGameItem gameItem = new InvGameItem(index, newItem);
		// Integer Random.Range excludes the maximum, so quality falls in 0 to 11.
		gameItem.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);
		gameItem.itemLevel = NGUITools.RandomRange(newItem.minItemLevel, newItem.maxItemLevel);

		equipment.Equip(gameItem);
	}
}
