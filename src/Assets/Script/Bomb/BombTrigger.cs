/*
 * A fuse attached to a bullet. Once the bullet is no longer being aimed, a collision lights it.
 * Resting contact also lights it, but only after the bullet has stopped moving. Staying in a
 * Water-layer trigger lights it after a 2 second delay. Lighting spawns the optional effect at
 * position plus offset and destroys the object 0.1 seconds later. IsAction stays true until the
 * fuse is lit, so a registered round sees the bomb as pending.
 */
using FishTools;
using UnityEngine;

public class BombTrigger : MonoBehaviour, IEntityTriggger,IRoundAction
{
    public BulletObj targetBullet;
    public GameObject bombEffect;

    public Vector3 offset;

    public int Cost => 0;

    public bool IsAction { get; private set; } = true;

    public bool isLighted;

    private void OnEnable()
    {
        IRoundAction.Register(this);
    }
    private void OnDisable()
    {
        IRoundAction.UnRegister(this);
    }

    public bool isDelayed = false;

    /// <summary>
    /// The isLighted guard makes repeated triggers from collisions or the water timer do nothing
    /// after the first one.
    /// </summary>
    public void Trigger()
    {
        if (!isLighted)
        {
            isLighted = true;
            IsAction = false;
            if (bombEffect)
            {
                Instantiate(bombEffect,transform.position+offset,Quaternion.identity);
            }
            Destroy(gameObject,0.1f);
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        // Hits that happen while the bullet is still being aimed are ignored.
        if (!targetBullet.isReady)
        {
            Trigger();
        }
    }
    private void OnCollisionStay2D(Collision2D other)
    {
        // Unlike the enter case, resting contact also requires the bullet to have stopped acting.
        if(!targetBullet.IsAction && !targetBullet.isReady)
        {
            Trigger();
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if(other.gameObject.layer == LayerMask.NameToLayer("Water") && !targetBullet.isReady && !isDelayed)
        {
            // OnTriggerStay2D fires every physics step. Setting this flag first means only one
            // delayed timer is ever started.
            isDelayed = true;
            FMonitor.Create("延迟爆炸",false).Delay(2).OnComplete(Trigger);
        }
    }
}
