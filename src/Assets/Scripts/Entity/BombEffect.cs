/*
 * An effect that plays its animation clip on Start and counts as an acting unit while enabled. The
 * round's camera directing waits for it until the object is destroyed by an animation event.
 */
using FishTools;
using UnityEngine;

public class BombEffect : MonoBehaviour, IRoundAction {
    /// <summary>
    /// Stays true, so the round cannot settle until this object is disabled or destroyed.
    /// </summary>
    public bool isAction = true;
    public bool IsAction => isAction;
    public Animation anim;
    public string animclip;
    public int Cost => 0;
    Transform IRoundAction.transform => transform;
    protected virtual void Start() {
        Bomb();
    }
    void OnEnable() {
        IRoundAction.Register(this);
    }
    void OnDisable() {
        IRoundAction.UnRegister(this);
    }
    void Bomb() {
        if(anim != null && !string.IsNullOrEmpty(animclip)) {
            anim.Play(animclip);
        }
    }
    /// <summary>
    /// Destroying the object triggers OnDisable, which unregisters it and lets
    /// IRoundAction.IsAllSettled return true.
    /// </summary>
    public void DestroyAniEvent() {
        Destroy(gameObject);
    }
}
