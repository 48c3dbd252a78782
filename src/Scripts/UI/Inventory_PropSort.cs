/*
 * Filtered view of another prop inventory. On enable, Sort takes the props with prop_tag from the
 * Inventory_Prop found under source_fid and loads them into the Inventory_Prop on this object,
 * which RequireComponent keeps present.
 */
using FishTools;
using FishTools.EasyUI;
using UnityEngine;

[RequireComponent(typeof(Inventory_Prop))]
public class Inventory_PropSort : MonoBehaviour
{
    public string source_fid;
    Inventory_Prop _inventory;
    public Inventory_Prop Inventory => this.LazyGet<Inventory_PropSort, Inventory_Prop>(ref _inventory);
    public PropTag prop_tag;
    public Inventory_Prop Source => FastTag<Inventory_Prop>.FindByID(source_fid);

    void OnEnable()
    {
        Sort();
    }

    public void Sort()
    {
        var source_data = Source.Get_Sorted_Data(prop_tag);
        Inventory.Download_OnlyItem(source_data);
    }
}
