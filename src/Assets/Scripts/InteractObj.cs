/*
 * Declares shared contracts and data: interfaces for click triggers, round-state callbacks,
 * damage, knockback and prop use; enums for prop effect, prop kind and room kind; and two
 * serializable structs for room generation rules and per-round player data.
 */
using System.Collections.Generic;
using UnityEngine;


public interface IEntityTriggger //响应点击的接口
{
    void Trigger();
}
public interface IRoundState //基础RoundState
{
    void OnStart();//当回合开始时的状态
    void Action(IRoundAction target, int cost);//玩家进行操作时的状态
    void EndAction();
    void OnEnd();
}
public interface ITakeDamage //受击伤害接口
{
    void TakeDamage(int damage);
}
public interface ITakeImpact //受击击退接口
{
    void TakeImpact(Vector2 impact);
}
public interface IPropUse //道具使用接口
{
    void Use();
}
public enum PropTag //区分道具效果
{
    PropTake,
    Fight
}
public enum PropType //基础道具列表
{
    bomb,
    banana,
    hotdog,
    box_1
}
public enum RoomType {
    //敌人回合
    enemy,
    //商人回合
    shop
}
/// <summary>
/// Serializable lets Unity show and save these fields in the inspector.
/// </summary>
[System.Serializable]
public struct RoomRule
{
    public RoomType type;//场景
    public int weight;//权重
    public int gen_prectent;//单独生成概率
}//场景权重规则

[System.Serializable]
public struct RoundDATA
{
    public string player_name;
    public int maxPoint;
    public int point;
    public bool isActive;
    public bool isRunning;
    public Vector2 world_pos;
    /// <summary>
    /// A List is a reference type, so copies of this struct share one list.
    /// </summary>
    public List<int> locked_Index;
}
