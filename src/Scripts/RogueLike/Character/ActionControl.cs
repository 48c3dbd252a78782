/*
 * Handles a character's action menu. While enabled, it turns off inputControl on MG.Camera_Control
 * and listens for prop slots submitted under slotkey, passing the chosen prop's Use the followed
 * character. MoveSelf fires the character's own bullet, and UseSkill triggers its skill.
 */
using FishTools;
using FishTools.EasyUI;
using TMPro;
using UnityEngine;

public class ActionControl : MonoBehaviour
{
    public string slotkey = "角色道具使用";
    public FollowHandler followhandler;
    public TextMeshProUGUI textCharacterName;
    [SerializeField] CharacterEntity entity;

    /// <summary>
    /// Null when followhandler is missing; otherwise it is resolved from the handler's target
    /// transform with LazyGet, with the entity field passed by reference.
    /// </summary>
    public CharacterEntity Entity => followhandler?.targetTrans.LazyGet(ref entity);
    public PropPath path;
    void OnEnable()
    {
        EventManager.AddListener<Slot>(slotkey, OnSubmit);
        MG.Camera_Control.inputControl = false;
    }
    void OnDisable()
    {
        EventManager.RemoveListener<Slot>(slotkey, OnSubmit);
        MG.Camera_Control.inputControl = true;
    }
    public void MoveSelf()
    {
        // Moving costs the bullet's costPoint, so nothing happens when the active round has fewer
        // points left.
        if (Entity.bulletobj.costPoint > Round.activeRound.remain_point) { return; }
        Entity.bulletobj.InitReady(Entity.data.power, Entity.data.weight);
        Entity.CloseBag();
    }

    /// <summary>
    /// 处理道具使用情况
    /// </summary>
    public void OnSubmit(Slot slot)
    {
        if (slot == null) return;
        var prop = slot.IItem?.gameObject.GetComponent<PropItem>();
        if (prop == null) return;
        prop.Use(Entity);
    }

    /// <summary>
    /// 使用技能
    /// </summary>
    public void UseSkill()
    {

        Entity.Skill();
    }
}
