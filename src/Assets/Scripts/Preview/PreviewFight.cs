/*
 * A character picker panel tied to one Round. Its slots get number-key shortcuts, and a submitted
 * slot starts placement of that character's entity through a shared PreviewDrawer. When the drawer
 * places the object, OnSet binds it to the character, locks the slot and spends the round's points
 * through Round.Action. The panel is interactable only during its round's turn and never while an
 * action runs.
 */
using System;
using FishTools;
using FishTools.EasyUI;
using UnityEngine;

[RequireComponent(typeof(Inventory_Character), typeof(CanvasGroup))]
public class PreviewFight : MonoBehaviour
{
    public Inventory_Character inventory;
    public CanvasGroup group;
    public BasePanel panel;
    public CharacterPath pathConfig;
    [SerializeField] private PreviewDrawer drawer;
    public UniquePrefab drawerobj;
    public Round round;
    private CharacterItem _charaItem;
    public string slotkey = "出战预览确认";

    void Awake()
    {
        inventory = GetComponent<Inventory_Character>();
        group = GetComponent<CanvasGroup>();
        panel = GetComponent<BasePanel>();
        // The drawer comes from UniquePrefab.GetInstance rather than from this panel.
        drawer = UniquePrefab.GetInstance(drawerobj).GetComponent<PreviewDrawer>();
    }
    void Start()
    {
        // Gives slots the keys 1 to 8 in order; a ninth slot wraps back to 1.
        int key = 1;
        foreach(var slot in inventory.Slots)
        {
            slot.GetComponent<ButtonAssistor>().key = KeyCode.Alpha0 + key;
            key++;
            if(key >= 9) key = 1;
        }
    }
    void OnEnable()
    {
        EventManager.AddListener<Slot>(slotkey, OnSubmit);
    }
    void OnDisable()
    {
        EventManager.RemoveListener<Slot>(slotkey, OnSubmit);
    }
    void Update()
    {
        if(round != null)
        {
            // Follows isActive while idle, but an action in progress always forces the panel off.
            if(!round.isRunning && group.interactable != round.isActive)
            {
                group.interactable = round.isActive;
            }
            if(round.isRunning)
            {
                group.interactable = false;
            }
        }
    }

    /// <summary>
    /// Rejects the submission if the panel, slot or round is inactive, no character is attached, or
    /// the cost exceeds the remaining points. A locked slot only moves the camera to its placed
    /// entity.
    /// </summary>
    public void OnSubmit(Slot slot)
    {
        if(!group.interactable)
        {
            return;
        }
        var charaItem = slot.IItem.gameObject.GetComponent<CharacterItem>();
        if(slot.IsLocked)
        {
            MG.Camera_Control.FollowMoveTo(charaItem.entity.transform);
            return;
        }
        if(!slot.IsActive() || !slot.IsInteractable())
        {
            return;
        }
        if(!round.isActive)
        {
            return;
        }
        if(charaItem == null)
        {
            return;
        }
        // Example: cost 2 with 1 point left is refused.
        if(charaItem.cost > round.remain_point)
        {
            return;
        }
        _charaItem = charaItem;
        var prefab = pathConfig.GetEntityPrefab(_charaItem.data.type);
        drawer.OnStart(prefab);
        // Clears listeners left from earlier submissions, so only this panel's OnSet receives the
        // placed object.
        drawer.onSetEvent.RemoveAllListeners();
        drawer.onSetEvent.AddListener(OnSet);
    }

    public void OnSet(GameObject obj)
    {
        // Unsubscribes right away, so further placements from the same drawer session are not
        // bound to this character.
        drawer.onSetEvent.RemoveListener(OnSet);
        IRoundAction action = obj.GetComponent<IRoundAction>();
        obj.GetComponent<CharacterEntity>().data = _charaItem.data;
        _charaItem.OfSlot.IsLocked = true;
        _charaItem.entity = obj;
        obj.transform.parent = round.transform;
        // Spends the character's cost on the active round and hands the camera to that round's
        // directing until the new unit settles.
        Round.activeRound.Action(action, _charaItem.cost);
    }
}
