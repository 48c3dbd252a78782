/*
 * Prop that fires a bullet. Use spawns the bullet prefab at the character and destroys it again if
 * the round lacks points or the stack is empty. Otherwise it arms the bullet with the character's
 * power and this prop's weight.
 */
using FishTools;
using FishTools.EasyUI;
using UnityEngine;
using UnityEngine.Events;

public class Prop_Bullet : PropItem
{
    public PropPath path;
    public float weight = 1;

    public UnityAction action;
    void Awake()
    {
        action = () =>
        {
            AddCount(-1);
        };
    }

    public override void Use(CharacterEntity entity)
    {
        var obj = path.GetEntity(data, entity.transform.parent);
        obj.transform.position = entity.transform.position;
        var bullet = obj.GetComponent<BulletObj>();
        if (bullet.costPoint > Round.activeRound.remain_point) { Destroy(obj); return; }
        if (data.Count <= 0) { Destroy(obj); return; }
        // The count only drops when the bullet actually fires, through the action created once in
        // Awake; removing it before adding keeps a single subscription.
        bullet.onShootEvent.RemoveListener(action);
        bullet.onShootEvent.AddListener(action);
        bullet.InitReady(entity.data.power, weight);
        entity.CloseBag();
    }

    public void TakeCount()
    {

    }
}
