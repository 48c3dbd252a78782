/*
 * A ScriptableObject asset, created from the Sealegend/RoomG_Rule menu, that holds lists of room
 * types per level.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "roomRule ", menuName = "Sealegend/RoomG_Rule", order = 0)]
public class MAPG_Rule : ScriptableObject
{

    public List<List<RoomType>> levelRule = new List<List<RoomType>>();

    public void TransRule(string rule)
    {
    }
}
