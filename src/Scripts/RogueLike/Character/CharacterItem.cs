/*
 * Inventory item for a character, carrying its hire cost and descriptive texts; AddCount ignores
 * count changes.
 */
using FishTools.EasyUI;
using UnityEngine;

public class CharacterItem : BaseItem<CharacterDATA, CharacterType>
{
    public int cost = 1;
    public string description;
    public string information;
    public string skill_name;
    public string skill_info;
    public GameObject entity;

    public override void AddCount(int count)
    {

    }
}
