/*
 * A bar that stays at an offset from followAt each frame and tweens its fill's x-scale whenever
 * the observed value changes. The fill area is shown only while the bar overlaps a collider on the
 * Ground layer.
 */
using DG.Tweening;
using FishTools;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(SpriteRenderer))]
public class HealthBar : MonoBehaviour
{
    public SpriteRenderer fillArea;
    public SpriteRenderer healthbar;
    public Transform followAt;
    public Vector3 offset;
    public ObserveField<float> value = new ObserveField<float>();
    private SpriteRenderer spriteRenderer;

    public SpriteRenderer SpriteRenderer => this.LazyGet(ref spriteRenderer);

    void Awake() {
        // Each change of the observed value starts a scale tween through UpdateHealthBar.
        value.AddListener(UpdateHealthBar);
    }
    public void SetLengthRate(float lengthRate)
    {
        // Multiplies the current x-scale, so calls compound: a rate of 2 and then 0.5 returns the
        // bar to its starting length.
        transform.localScale = new Vector3(transform.localScale.x * lengthRate, transform.localScale.y, transform.localScale.z);
    }
    void Update()
    {
        if(followAt != null)
        {
            transform.position = followAt.position + offset;
        }
    }
    public void UpdateHealthBar(float value)
    {
        // The value is used directly as the x-scale, so 0.5 shrinks the bar to half over 0.5 s.
        healthbar.transform.DOScaleX(value, 0.5f).SetEase(Ease.OutQuad);
    }
    public void SetLayout()
    {
        // Sets the current value instantly with no tween and resets the bar's local position.
        healthbar.transform.localScale = new Vector3(value.field, 1f, 1f);
        healthbar.transform.localPosition = new Vector3(0f, 0f, 0f);
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            fillArea.gameObject.SetActive(true);
        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if(other.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            fillArea.gameObject.SetActive(false);
        }
    }
}
