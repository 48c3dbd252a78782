/*
 * Prop that places blocks through a shared preview drawer. Use hands the drawer the prefab for
 * this prop's type and subscribes OnSetAction. Each placement then charges the active round and
 * takes one from the count, until points or count run out and the drawer is cancelled.
 */
using FishTools;
using FishTools.EasyUI;
using UnityEngine;
using UnityEngine.Events;

public class Prop_Block : PropItem
{
    public PropPath path;
    public UniquePrefab drawerobj;
    [SerializeField] PreviewDrawer drawer;
    public PreviewDrawer Drawer
    {
        get
        {
            if (this.IsNull(drawer))
            {
                drawer = UniquePrefab.GetInstance(drawerobj).GetComponent<PreviewDrawer>();
            }
            return drawer;
        }
    }
    public override void Use(CharacterEntity entity)
    {
        if (Round.activeRound.remain_point <= 0) { return; }
        if (data.Count <= 0) { return; }
        var prop = path.GetEntityPrefab(data.type);
        Drawer.OnStart(prop, data.Count);
        // Clearing every listener first means only this prop's OnSetAction reacts to placements,
        // even if another prop used the drawer before.
        Drawer.onSetEvent.RemoveAllListeners();
        Drawer.onSetEvent.AddListener(OnSetAction);
        entity.CloseBag();
    }

    public void OnSetAction(GameObject obj)
    {
        Round.activeRound.Action(obj.GetComponent<IRoundAction>(), obj.GetComponent<IRoundAction>().Cost);
        AddCount(-1);
        // Reaching zero in AddCount destroys this object, but Unity defers Destroy to the end of
        // the frame, so this check and the cancel still run.
        if (Round.activeRound.remain_point <= 0 || data.Count <= 0)
        {
            Drawer.OnCancel();
            Drawer.onSetEvent.RemoveListener(OnSetAction);
        }
    }
}
