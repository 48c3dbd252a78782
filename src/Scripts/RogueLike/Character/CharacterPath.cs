/*
 * Asset that maps each CharacterType to a prefab. GetEntity spawns that prefab under the given
 * transform and assigns the data to the spawned CharacterEntity.
 */
using FishTools;
using FishTools.EasyUI;
using UnityEngine;

[CreateAssetMenu(fileName = "character_path", menuName = "ItemType/character_path_config", order = 1)]
public class CharacterPath : BaseItemPath<CharacterType>
{
    public DictionarySer<CharacterType, GameObject> entityDic;
    public GameObject GetEntityPrefab(CharacterType type)
    {
        if (entityDic.TryGetValue(type, out var entityprefab))
        {
            return entityprefab;
        }
        return null;
    }
    public CharacterEntity GetEntity(CharacterDATA data, Transform transform)
    {
        if (entityDic.TryGetValue(data.type, out GameObject entity_prefab))
        {
            // A prefab lacking a CharacterEntity component is not instantiated, so the caller gets
            // null, just as for an unmapped type.
            if (entity_prefab.GetComponent<CharacterEntity>() == null) { return null; }
            var entity = Instantiate(entity_prefab, transform).GetComponent<CharacterEntity>();
            entity.data = data;
            return entity;
        }
        return null;
    }
}
