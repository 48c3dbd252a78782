/*
 * Prop whose parameterless Use does nothing and changes no count.
 */
using FishTools.EasyUI;
using UnityEngine;

public class Prop_Normal : PropItem
{
    public override void Use()
    {

    }
}
