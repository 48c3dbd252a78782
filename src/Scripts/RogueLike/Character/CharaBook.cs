/*
 * Character detail panel. A slot submitted under submitKey selects a CharacterItem, opens the
 * LayerPanel and fills the text fields from the item and its data. The fight button toggles
 * isFight through the inventory. The last and next buttons step through the inventory's item list
 * with wrap-around and redraw after each step.
 */
using FishTools.EasyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharaBook : MonoBehaviour
{
    [Header("SET")]
    public Inventory_Character inventory;
    public CharacterItem chara_item;
    public LayerPanel charaBook;

    [Header("INFO")]
    public TextMeshProUGUI customName;
    public TextMeshProUGUI information;
    public TextMeshProUGUI skill_info;
    public TextMeshProUGUI hp;
    public TextMeshProUGUI exp;
    public TextMeshProUGUI cost;
    public TextMeshProUGUI attack;
    public TextMeshProUGUI power;
    public TextMeshProUGUI weight;
    public TextMeshProUGUI page_number;
    [Header("BTN")]
    public Button btn_fight;
    public Button btn_train;
    public Button btn_fire;
    public Button btn_close;
    public Button btn_last;
    public Button btn_next;

    public string submitKey = "角色选择";

    void Awake()
    {
        // The panel starts closed, and any button left unassigned is skipped by the
        // null-conditional calls.
        Close();
        btn_fight?.onClick.AddListener(Fight);
        btn_train?.onClick.AddListener(() => { });
        btn_fire?.onClick.AddListener(() => { });
        btn_close?.onClick.AddListener(() => { Close(); });
        btn_last?.onClick.AddListener(Last);
        btn_next?.onClick.AddListener(Next);
    }

    void OnEnable()
    {
        EventManager.AddListener<Slot>(submitKey, OnSubmit);

    }

    void OnDisable()
    {
        EventManager.RemoveListener<Slot>(submitKey, OnSubmit);
    }

    void OnSubmit(Slot slot)
    {
        chara_item = slot.IItem.gameObject.GetComponent<CharacterItem>();
        Open(); Show();
    }

    /// <summary>
    /// 出战与否
    /// </summary>
    public void Fight()
    {
        // The new state is the inverse of the current one, and the label is read back from
        // data.isFight afterwards so it matches what the inventory set.
        inventory.Fight(chara_item, !chara_item.data.isFight);
        btn_fight.GetComponentInChildren<TextMeshProUGUI>().text = chara_item.data.isFight ? "取消出战" : "出战";
    }

    /// <summary>
    /// 打开UI界面
    /// </summary>
    public void Open()
    {
        charaBook.Open();
    }

    public void Close()
    {
        charaBook.Close();
    }

    public void Show()
    {
        // Any exception, such as from an unset field or no selected item, ends the filling at that
        // point and is swallowed; earlier fields keep their new text and later ones keep their old
        // text.
        try
        {
            var data = chara_item.data;
            customName.text = $"{data.type} {data.customName}";
            information.text = chara_item.information;
            skill_info.text = chara_item.skill_info;
            hp.text = $"{data.curhp} / {data.maxhp}";
            exp.text = $"等级[{data.LEVEL}]: {data.exp} / {data.NextLevelEXP}";
            cost.text = chara_item.cost.ToString();
            attack.text = data.attack.ToString();
            power.text = data.power.ToString();
            weight.text = data.weight.ToString();
            btn_fight.GetComponentInChildren<TextMeshProUGUI>().text = data.isFight ? "取消出战" : "出战";
            // One-based position: the third of five items shows 3 / 5, and an item missing from
            // the list shows 0 / 5.
            page_number.text = $"{inventory.Items.IndexOf(chara_item) + 1} / {inventory.Items.Count}";
        }
        catch { }
    }

    public void Next()
    {
        int cur = inventory.Items.IndexOf(chara_item);
        if (cur <= inventory.Items.Count - 1)
        {
            // At the last index, cur becomes -1 so the next item is index 0; with three items,
            // index 2 wraps to 0, and an item not in the list also lands on 0.
            if (cur == inventory.Items.Count - 1)
            {
                cur = -1;
            }
            chara_item = inventory.Items[cur + 1] as CharacterItem;
            Show();
        }

    }
    public void Last()
    {
        int cur = inventory.Items.IndexOf(chara_item);
        if (cur >= 0)
        {
            // Wraps from the first item to the last: with three items, cur becomes 3 and index 2
            // is shown. An item not in the list leaves the selection unchanged.
            if (cur == 0)
            {
                cur = inventory.Items.Count;
            }
            chara_item = inventory.Items[cur - 1] as CharacterItem;
            Show();
        }
    }
}
