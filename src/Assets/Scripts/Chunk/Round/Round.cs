/*
 * One side's turn in the fight. OnStart makes it the static active round and refills its points.
 * Each Action spends points, takes the camera out of player control and keeps it on an acting unit
 * until every IRoundAction has settled. EndAction then restores control and, once points run out,
 * OnEnd hands the turn to nextRound.
 */
using System;
using System.Collections.Generic;
using FishTools;
using FishTools.EasyUI;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class Round : MonoBehaviour, IRoundState
{
    public static Round activeRound;
    public static int total_roundCount = 0; //回合==战斗场景次数==批次
    public string player_name;
    public int maxPoint = 3;    //每关卡时的数量
    public bool isActive = false;
    public bool isRunning = false;
    public int remain_point = 0;    //剩余行动点数
    public Vector2 world_pos;
    public List<int> locked_Slot_Index = new();
    public Round nextRound;
    public UnityEvent startEvent = new();
    public UnityEvent actionEvent = new();
    public UnityEvent endEvent = new();
    private CanvasGroup canvasGroup;
    public static void ResetRoundInfo()
    {
        activeRound = null;
        total_roundCount = 0;
    }
    public CanvasGroup CanvasGroup => this.LazyGet(ref canvasGroup);

    void Update()
    {
        // Keeps the CanvasGroup's interactability matched to isActive, writing it only when the
        // two differ.
        if(CanvasGroup != null)
        {
            if(CanvasGroup.interactable != isActive)
            {
                CanvasGroup.interactable = isActive;
            }
        }
    }

    /// <summary>
    /// Sets only the budget; remain_point is refilled from it in OnStart.
    /// </summary>
    public void Init(int maxPoint)
    {
        this.maxPoint = maxPoint;
    }

    public void UpLoad()
    {

    }

    public void Download()
    {

    }

    public void SetNextRound(Round round) => nextRound = round;

    /// <summary>
    /// Order matters: activeRound is set before startEvent fires, because listeners such as
    /// FightChunk.UpdateText read it.
    /// </summary>
    public void OnStart()
    {
        isActive = true;
        remain_point = maxPoint;
        activeRound = this;
        startEvent?.Invoke();
    }

    public void Action(IRoundAction target, int cost)
    {
        isRunning = true;
        // Example: maxPoint 3 with actions costing 2 and then 1 leaves 1, then 0, and the second
        // EndAction ends the round.
        remain_point -= cost;
        CharacterEntity.canOpenBag = false; //禁止角色行动时打开行动栏。
        MG.Camera_Control.inputControl = false;     //相机进入导播模式
        MG.Camera_Control.FollowFocus(target);  //聚焦单位，拉近
        // Ends the action once IsAllSettled reports no acting unit, after the 1 s delay. Until
        // then, each update checks whether the camera still has a target to follow.
        FMonitor.Create("自动导播").Condition(IRoundAction.IsAllSettled).Delay(1f).OnComplete(EndAction).OnUpdate(() =>
        {
            var follow = MG.Camera_Control.vcamera.Follow;
            // Moves the focus when the camera follows nothing or its target has stopped acting;
            // FollowFocus(null) zooms back out when no unit is left.
            if(follow == null || !follow.GetComponent<IRoundAction>().IsAction)
            {
                MG.Camera_Control.FollowFocus(IRoundAction.Available());
            }
        });
        actionEvent?.Invoke();
    }

    public void EndAction()
    {
        isRunning = false;
        CharacterEntity.canOpenBag = true;
        MG.Camera_Control.inputControl = true;      //相机本为玩家控制
        MG.Camera_Control.FollowFocus(null);    //聚焦复原
        if(remain_point <= 0)
        {
            OnEnd();
        }
    }

    /// <summary>
    /// endEvent fires after the next round has started, so its listeners already see the next round
    /// as activeRound.
    /// </summary>
    public void OnEnd()
    {
        isActive = false;
        nextRound?.OnStart();
        endEvent?.Invoke();
    }
}
