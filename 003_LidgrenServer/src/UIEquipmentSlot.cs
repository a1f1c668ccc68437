using UnityEngine;

/// <summary>
/// Equipment slot lets you drag and drop items, as well as displays what's currently in that slot.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	/// <summary>
	/// Return the item currently stored in the equipment.
	/// </summary>

	override protected InvGameItem observedItem
	{
		// With no equipment assigned, the slot shows as empty.
		get { return (equipment != null) ? equipment.GetItem(slot) : null; }
	}

	/// <summary>
	/// Inventory should only accept matching items.
	/// </summary>

	override protected InvGameItem Replace (InvGameItem item)
	{
		// With no equipment, the item is handed back unchanged, so nothing is stored in the slot.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
