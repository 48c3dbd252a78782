/*
 * Inventory of hired characters. Hire puts new data in the slot returned by FindEmptySlot, Fire
 * removes an item, and Fight sets its isFight flag. GetFightersData collects the flagged
 * characters into a new InventoryData.
 */
using FishTools;
using FishTools.EasyUI;
using UnityEngine;
using UnityEngine.UI;

public class Inventory_Character : BaseInventory<CharacterDATA, CharacterType, CharacterPath>, IFastTag<Inventory_Character>
{
    public string fid;
    public string FID => fid;
    public void Hire(CharacterDATA data)
    {
        int slotIndex = FindEmptySlot();
        AddItem<CharacterItem>(data, slotIndex);
    }

    public void Fire(CharacterItem character)
    {
        RemoveItem(character);
    }

    public void Fight(CharacterItem character, bool isFight)
    {
        character.data.isFight = isFight;
    }

    public InventoryData<CharacterDATA> GetFightersData()
    {
        InventoryData<CharacterDATA> inventoryData = new InventoryData<CharacterDATA>();
        foreach (var item in Items)
        {
            // Only flagged characters are copied, and slot_count counts them, so the result has
            // one slot per fighter and no empty ones.
            if (item != null && item.data.isFight)
            {
                inventoryData.items.Add(item.data);
                inventoryData.slot_count += 1;
            }
        }
        return inventoryData;
    }
}
