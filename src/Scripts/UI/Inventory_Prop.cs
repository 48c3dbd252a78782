/*
 * Prop inventory. Get_Sorted_Data copies props with a given tag into a new InventoryData, and
 * AddProp adds to an existing prop of a type or creates one. RemoveProp clears the count label and
 * removes the prop.
 */
using FishTools;
using FishTools.EasyUI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;



public class Inventory_Prop : BaseInventory<PropDATA, PropType, PropPath>, IFastTag<Inventory_Prop>
{
    public string fid;
    public string FID => fid;
    public InventoryData<PropDATA> Get_Sorted_Data(PropTag tag)
    {
        InventoryData<PropDATA> data = new InventoryData<PropDATA>();
        foreach (var slot in Slots)
        {
            // Locked slots, and slots whose item is not a PropItem, are skipped.
            if (slot.IItem != null && !slot.IsLocked)
            {
                PropItem obj = slot.IItem as PropItem;
                if (obj != null)
                {
                    if (obj.prop_tag == tag)
                    {
                        data.items.Add(obj.data);
                        data.slot_count += 1;
                    }
                }
            }
        }
        return data;
    }

    public void AddProp(PropType type, int amount)
    {
        PropItem item = FindItemByType<PropItem>(type);
        if (item != null)
        {
            // A negative amount is added too, and AddCount destroys the prop if its count drops to
            // zero or below.
            item.AddCount(amount);
        }
        else if (item == null && amount > 0)
        {
            // Without an existing prop, a zero or negative amount creates nothing.
            PropDATA data = new PropDATA(amount, type);
            AddItem<PropItem>(data);
        }
    }

    public void RemoveProp(PropType type)
    {
        PropItem item = FindItemByType<PropItem>(type);
        if (item != null)
        {
            item.TextCount.text = null;
            RemoveItem(item);
        }
    }
}
