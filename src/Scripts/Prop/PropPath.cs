/*
 * Asset that maps each PropType to a prefab. GetEntityPrefab returns the prefab itself, while
 * GetEntity instantiates it as a child of the given transform. Both return null for a type that
 * has no entry.
 */
using FishTools;
using FishTools.EasyUI;
using UnityEngine;

[CreateAssetMenu(fileName = "prop_path", menuName = "ItemType/prop_path_config", order = 1)]
public class PropPath : BaseItemPath<PropType>
{
    public DictionarySer<PropType, GameObject> entityDic;

    public GameObject GetEntityPrefab(PropType type)
    {
        if (entityDic.TryGetValue(type, out var entityprefab))
        {
            return entityprefab;
        }
        return null;
    }
    public GameObject GetEntity(PropDATA data, Transform transform)
    {
        if (entityDic.TryGetValue(data.type, out GameObject entity_prefab))
        {
            return Instantiate(entity_prefab, transform);
        }
        return null;
    }
}
