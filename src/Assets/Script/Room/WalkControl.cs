/*
 * Ends the room manager's current walk when a walk finishes.
 */
using DG.Tweening;
using FishTools;
using UnityEngine;

public class WalkControl : MonoBehaviour
{

    /// <summary>
    /// 行走完成时通用
    /// </summary>
    public void Complete()
    {
        MG.room_manager.End();
    }
}
