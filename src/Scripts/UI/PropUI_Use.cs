/*
 * Prop detail panel. While enabled, it listens for slots selected under selectKey and shows the
 * selected prop's information text. When the slot holds no prop, it disables both buttons and
 * blanks the text.
 */
using FishTools;
using FishTools.EasyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PropUI_Use : MonoBehaviour
{
    public string selectKey = "背包道具选择";
    public Button btn_use;
    public Button btn_remove;
    public TextMeshProUGUI textInfomation;

    void OnEnable()
    {
        EventManager.AddListener<Slot>(selectKey, OnSelect);
    }
    void OnDisable()
    {
        EventManager.RemoveListener<Slot>(selectKey, OnSelect);
    }

    public void OnSelect(Slot slot)
    {
        var prop = slot.GetComponentInChildren<PropItem>();
        if (prop != null)
        {
            // Listeners are removed in both branches, so handlers from an earlier selection never
            // stay on the buttons.
            btn_use.onClick.RemoveAllListeners();
            btn_remove.onClick.RemoveAllListeners();
            textInfomation.text = prop.StrText;
        }
        else
        {
            btn_use.onClick.RemoveAllListeners();
            btn_remove.onClick.RemoveAllListeners();
            btn_use.interactable = false;
            btn_remove.interactable = false;
            textInfomation.text = "";
        }
    }
}
