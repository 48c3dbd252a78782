/*
 * A physics block that can be damaged and pushed around during a round. TakeDamage shows the
 * health bar, marks the block as acting and lowers the observable health. Every change to health
 * calls UpdateHealthBar, which tweens the bar and, when the tween finishes, hides the bar, clears
 * the acting flag and destroys the block once health is at or below zero. TakeImpact adds an
 * impulse to the Rigidbody2D. While enabled, the block is registered with IRoundAction.
 */
using DG.Tweening;
using FishTools;
using UnityEngine;
using UnityEngine.Events;
[RequireComponent(typeof(Rigidbody2D))]
public class BlockObj : MonoBehaviour, ITakeDamage,IRoundAction,ITakeImpact
{

    public int maxHealth = 4;
    public GameObject healthbar_obj;

    public ObserveField<float> health = new ObserveField<float>(4);
    public SpriteRenderer fillArea;

    public SpriteRenderer healthbar;
    public int cost;
    public bool isAction;
    public bool IsAction => isAction;
    public int Cost => cost;

    private Rigidbody2D rig2d;

    private void Awake()
    {
        rig2d = GetComponent<Rigidbody2D>();
        // Subscribing here means every write to health.field redraws the bar.
        health.AddListener(UpdateHealthBar);
    }
    private void OnEnable()
    {
        IRoundAction.Register(this);
    }
    private void OnDisable()
    {
        IRoundAction.UnRegister(this);
    }


    private void SetIsAction()
    {
        if (isAction)
        {
            // The two thresholds differ on purpose. The block stops acting only when both velocity
            // components are at most 0.01. It starts acting only when horizontal speed exceeds
            // 0.02 or vertical speed exceeds 3, so small vertical drift alone does not mark it
            // busy.
            if(Mathf.Abs(rig2d.velocity.x)<=0.01f && Mathf.Abs(rig2d.velocity.y) <= 0.01f)
            {
                isAction = false;
            }
        }
        else
        {
            if (Mathf.Abs(rig2d.velocity.x) > 0.02f || Mathf.Abs(rig2d.velocity.y) > 3)
            {
                isAction = true;
            }
        }
    }

    public void UpdateHealthBar(float value)
    {
        // The bar's x scale is the health fraction. For example, health 3 with maxHealth 4 tweens
        // to 0.75 over half a second.
        healthbar.transform.DOScaleX(value / maxHealth, 0.5f).SetEase(Ease.OutQuad)
            .OnComplete(()=>
            {
                // The block keeps reporting IsAction until the bar animation ends.
                isAction = false;
            healthbar_obj.SetActive(false);
                if (health.field <= 0)
                {
                    DOTween.Kill(gameObject);
                    Destroy(gameObject);
                }
            });
        
    }

    public void TakeDamage(int damage)
    {
        // The acting flag is set before health changes, so the block counts as busy from the hit
        // until UpdateHealthBar's tween completes.
        isAction = true;
        healthbar_obj.SetActive(true);
        health.field -= damage;
    }

    public void TakeImpact(Vector2 impact)
    {
        rig2d.AddForce(impact,ForceMode2D.Impulse);
    }
}
