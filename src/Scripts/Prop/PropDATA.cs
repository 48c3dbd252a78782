/*
 * Serializable prop data whose constructor sets its stack count and PropType together.
 */
using System;
using FishTools.EasyUI;
using UnityEngine;


[Serializable]
public class PropDATA : BaseItemDATA<PropType>
{
    public PropDATA(int _count, PropType _typevalue)
    {
        Count = _count;
        type = _typevalue;
    }
}
