// Stand-in for NGUI's inventory example types (InvBaseItem, InvGameItem, InvDatabase, InvEquipment, UIItemSlot) that the
// project's EquipItems, EquipRandomItem and UIEquipmentSlot use. They hold their state.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket }

	public int id16;
	public string name;
	public Slot slot;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

[Serializable]
public class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary }

	[SerializeField] protected int mBaseItemID;
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;
	internal InvBaseItem baseItem;

	public string name { get { return baseItem == null ? null : quality + " " + baseItem.name; } }

	public InvGameItem(int id, InvBaseItem bi)
	{
		mBaseItemID = id;
		baseItem = bi;
	}
}

public class InvDatabase : MonoBehaviour
{
	static readonly List<InvDatabase> all = new List<InvDatabase>();

	public int databaseID;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	public static InvDatabase[] list { get { return all.ToArray(); } }

	protected void OnEnable() { all.Add(this); }
	protected void OnDisable() { all.Remove(this); }

	// id32 = database ID in the upper 16 bits, the item's id16 in the lower.
	public static InvBaseItem FindByID(int id32)
	{
		int db = id32 >> 16, id = id32 & 0xFFFF;
		foreach (InvDatabase d in all)
			if (d.databaseID == db)
				foreach (InvBaseItem item in d.items)
					if (item.id16 == id) return item;
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	readonly Dictionary<InvBaseItem.Slot, InvGameItem> mItems = new Dictionary<InvBaseItem.Slot, InvGameItem>();

	// Puts the item in its base item's slot and returns what was there (or the item itself if it has no base item).
	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null) return null;
		if (item.baseItem == null) { Debug.LogWarning("InvEquipment: item has no base item"); return item; }
		return Replace(item.baseItem.slot, item);
	}

	// Returns the previous item; an item meant for another slot is handed back unequipped.
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (item != null && (item.baseItem == null || item.baseItem.slot != slot)) return item;
		InvGameItem prev = GetItem(slot);
		if (item == null) mItems.Remove(slot); else mItems[slot] = item;
		return prev;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		InvGameItem item;
		return mItems.TryGetValue(slot, out item) ? item : null;
	}
}

// Its label shows the name of the item the slot observes.
public abstract class UIItemSlot : MonoBehaviour
{
	public UILabel label;

	void Update() { if (label != null) label.text = observedItem != null ? observedItem.name : ""; }

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);
}
