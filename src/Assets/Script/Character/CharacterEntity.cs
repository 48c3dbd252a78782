/*
 * A playable character that combines a BulletObj, a ButtonSprite and a health bar. On Start it
 * creates its own health bar beside itself, sized by its maxhp relative to the rule's base health
 * and placed below its collider. It also hooks the click to open its action panel and raise its
 * drawing order. TakeDamage lowers data.curhp and refreshes the bar fraction, and TakeImpact
 * applies an impulse. When the character is destroyed while its scene is still loaded, its panel
 * is destroyed too.
 */
using FishTools;
using FishTools.EasyUI;
using UnityEngine;

[RequireComponent(typeof(BulletObj), typeof(ButtonSprite), typeof(SpriteRenderer))]
public class CharacterEntity : MonoBehaviour,ITakeDamage,ITakeImpact
{
    public static bool canOpenBag = true;
    public string bagid;
    /// <summary>
    /// The panel key is created on first read from the instance ID, so each character gets a
    /// distinct panel unless bagid is set.
    /// </summary>
    public string BagID
    {
        get
        {
            if (string.IsNullOrEmpty(bagid))
                bagid = "actionpanel" + GetInstanceID();
            return bagid;
        }
    }

    public UIConfig uiconfig;
    internal BulletObj bulletobj;
    internal ButtonSprite buttonSprite;
    public HealthBar healthBar;
    public CharacterDATA data;
    private SpriteRenderer spriteRenderer;
    private Rigidbody2D rig2d;
    private void Awake()
    {
        bulletobj = GetComponent<BulletObj>();
        buttonSprite = GetComponent<ButtonSprite>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        rig2d = GetComponent<Rigidbody2D>();
    }
    private void Start()
    {
        // The serialized prefab reference is replaced by the new instance, so later uses of
        // healthBar refer to this character's own bar.
        healthBar = Instantiate(healthBar, transform.parent);
        healthBar.followAt = transform;
        healthBar.SetLengthRate(data.maxhp / CharacterRule.baseHealth);
        // The bar sits 0.2 below the collider's bottom edge. For example, a collider 2 units tall
        // gives oy = -1.2. The x offset shifts the bar left by half its scaled width.
        float oy = -(GetComponent<Collider2D>().bounds.size.y / 2 + 0.2f);
        float ox = -(healthBar.GetComponent<Collider2D>().bounds.size.x / 2)*healthBar.transform.localScale.x;
        healthBar.offset = new Vector3(ox,oy, 0);

        SetHealthBar();

        buttonSprite?.clickDownEvent.AddListener(() =>
        {
            OpenBag();
            // Every character and bar is reset to order 0 first, then the clicked one is set to 1,
            // so only the last clicked character draws on top.
            foreach (CharacterEntity item in FindObjectsOfType<CharacterEntity>())
            {
                item.spriteRenderer.sortingOrder = 0;
                item.healthBar.SpriteRenderer.sortingOrder = 0;
            }
            spriteRenderer.sortingOrder = 1;
            healthBar.SpriteRenderer.sortingOrder = 1;
        });
    }

    private void OnDestroy()
    {
        // During scene unload the panel cleanup is skipped.
        if (!gameObject.scene.isLoaded) { return; }
        if (uiconfig.ContainsPanel(BagID))
        {
            uiconfig.DestroyPanel(BagID);
        }
    }


    public void Skill()
    {

    }
    public void OpenBag()
    {
        // While any bullet is aiming, canOpenBag is false and clicks open nothing.
        if (canOpenBag)
        {
            var panel = uiconfig.ForcePanel("ActionPanel", BagID,true);
            panel.GetComponent<FollowHandler>().SetTarget(transform);
        }
    }
    public void CloseBag()
    {
        uiconfig.ClosePanel(BagID);
    }
    #region 实现接口
    public void TakeDamage(int damage)
    {
        data.curhp -= damage;
        SetHealthBar();
    }
    public void TakeImpact(Vector2 impact)
    {
        rig2d.AddForce(impact, ForceMode2D.Impulse);
    }
    #endregion

    #region 逻辑
    void SetHealthBar()
    {
        // The maxhp check avoids dividing by zero. The float cast keeps the fraction, so curhp 3
        // and maxhp 4 give 0.75 rather than 0.
        if (healthBar != null && data.maxhp!=0)
        {

            healthBar.value.field = (float)data.curhp / data.maxhp;
        }
    }

    void ResetData()
    {
        CharacterRule.ResetDATA(data, data.type);
    }
    #endregion

}
