/*
 * Base for a prop held in an inventory slot. Its data keeps the stack count, and AddCount copies
 * that count into a label under the slot parent. In play mode, AddCount destroys the prop once the
 * count is zero or less. Subclasses override one of the two Use overloads to give the prop its
 * effect.
 */
using FishTools.EasyUI;
using TMPro;
using UnityEngine;

public abstract class PropItem : BaseItem<PropDATA, PropType>, IPropUse
{
    public PropTag prop_tag;

    private TextMeshProUGUI textCount;
    public TextMeshProUGUI TextCount
    {
        get
        {
            // The label is searched among all children of the parent, inactive ones included, and
            // is cached only once it is found.
            if (textCount == null && transform.parent != null)
            {
                textCount = transform.parent.GetComponentInChildren<TextMeshProUGUI>(true);
            }
            return textCount;
        }
    }

    [SerializeField] string infomation = "{default} this is a prop";
    public string StrText => infomation;

    void OnEnable()
    {
        // Adding zero refreshes the label on enable, and it also removes a prop that is enabled
        // with a zero count.
        AddCount(0);
    }

    public virtual void Use() { }
    public virtual void Use(CharacterEntity entity) { }

    public override void AddCount(int count)
    {
        data.Count += count;
        if (TextCount != null)
        {
            TextCount.text = data.Count.ToString();
        }
        if (data.Count <= 0 && Application.isPlaying)
        {
            Destroy(gameObject);
            if (TextCount != null) { TextCount.text = null; }
        }
    }
}
