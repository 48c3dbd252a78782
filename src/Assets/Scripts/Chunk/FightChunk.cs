/*
 * Sets up a two-sided turn-based fight. It clears the static round state and old entities, then
 * builds a preview panel and a Round for the player and the enemy under Entity_layer. The rounds
 * are linked in a cycle and the first one is started. Each round's start and action events refresh
 * the turn text from the shared static round state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FishTools;
using FishTools.EasyUI;
using TMPro;
using UnityEngine;

public class FightChunk : MonoBehaviour, IFastTag<FightChunk>
{
    public TextMeshProUGUI turnText;
    public Transform Entity_layer;
    public UIConfig uiconfig;
    public string fid = "FightChunk";
    public string str_preview = "出战预览";
    public List<Round> rounds = new();
    public Vector2 playerPos = new Vector2(0, 0);
    public Vector2 enemyPos = new Vector2(0, 0);
    public string FID => fid;
    public InventoryData<CharacterDATA> player_data => MG.角色仓库.GetFightersData();
    public InventoryData<CharacterDATA> enemy_data => MG.敌人角色仓库.GetFightersData();
    public Save save => MG.SAVE;
    public void LoadFight()
    {
        System.Diagnostics.Stopwatch stopwatch = System.Diagnostics.Stopwatch.StartNew(); // 创建并启动计时器
        // Static round state is cleared before new rounds exist, so the turn count and active
        // round start fresh.
        Round.ResetRoundInfo();
        rounds.Clear();
        // Removes every entity left from the previous fight.
        foreach(Transform trans in Entity_layer)
        {
            Destroy(trans.gameObject);
        }

        // The player's action points come from the save; the enemy always gets 3.
        CreateRound("Player", playerPos, save.datas.point, MG.角色仓库.GetFightersData());
        CreateRound("Enemy", enemyPos, 3, MG.敌人角色仓库._data);

        // The list holds exactly the two rounds created above, so OrderRounds returns it and the
        // player round starts first.
        OrderRounds(ref rounds).First()?.OnStart();
        stopwatch.Stop();
    }

    /// <summary>
    /// Opens a preview panel for this side and creates its Round, then links the two. It fills the
    /// panel's inventory with the side's characters and gives the round its point budget.
    /// </summary>
    public void CreateRound(string name, Vector2 worldpos, int point, InventoryData<CharacterDATA> data)
    {
        var preview = uiconfig.ForcePanel(str_preview, "出战预览_" + name, true);
        var inven = preview.GetComponentInChildren<Inventory_Character>();
        var previewFight = preview.GetComponent<PreviewFight>();
        // The initializer sets parent before localPosition, so worldpos is placed relative to
        // Entity_layer.
        var round = new GameObject("回合_" + name, typeof(Round), typeof(CanvasGroup))
        {
            transform =
            {
                parent = Entity_layer,
                localPosition = worldpos,
            }
        }.GetComponent<Round>();
        rounds.Add(round);
        // Lets the panel's interactability and submissions follow this round's state.
        previewFight.round = round;
        inven.Download_OnlyItem(data, false);
        round.Init(point);
    }

    /// <summary>
    /// Links each round to the next, wrapping around: with two rounds, 0 goes to 1 and 1 goes to
    /// (1+1)%2 = 0.
    /// </summary>
    List<Round> OrderRounds(ref List<Round> roundList)
    {
        if(roundList == null || roundList.Count < 2)
        {
            return null;
        }
        // A new cycle is counted each time the first round starts. This listener is added before
        // SetRoundEvent's, so the count is already raised when the text is refreshed.
        roundList.First()?.startEvent?.AddListener(() =>
        {
            Round.total_roundCount++;
        });
        for(int i = 0; i < roundList.Count; i++)
        {
            var round = roundList[i];
            round.SetNextRound(roundList[(i + 1) % roundList.Count]);
            SetRoundEvent(round);
        }
        return roundList;
    }

    void SetRoundEvent(Round round)
    {
        round.startEvent?.AddListener(() =>
        {
            UpdateText();
        });
        round.actionEvent?.AddListener(() =>
        {
            UpdateText();
        });
    }
    /// <summary>
    /// Reads Round.activeRound, which OnStart sets before it invokes startEvent.
    /// </summary>
    public void UpdateText()
    {
        if(turnText != null)
            turnText.text = $"回合: {Round.total_roundCount}\n当前: {Round.activeRound.name}\n行动点:{Round.activeRound.remain_point}";
    }
}
