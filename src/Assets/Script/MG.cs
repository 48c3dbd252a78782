/*
 * Static access points for scene objects. Most properties resolve a component through its FastTag
 * ID on every read, for example "RM" for the RoomManager, so they reflect whatever object
 * currently has that ID. The two LayerPanel properties instead search once by object name and
 * cache the result in a static field.
 */
using UnityEngine;
using FishTools.EasyUI;
using FishTools;
/// <summary>
/// 游戏数据转存中心，方便UI获取游戏数据
/// </summary>
public static class MG
{
    #region Instance
    public static Save SAVE => FastTag<Save>.FindByID("Save");
    public static RoomManager room_manager => FastTag<RoomManager>.FindByID("RM");
    public static SeaChunk sea_chunck => FastTag<SeaChunk>.FindByID("SeaChunk");
    public static FightChunk fight_chunk => FastTag<FightChunk>.FindByID("FightChunk");

    /// <summary>
    /// 角色背包
    /// </summary>
    public static Inventory_Character 角色仓库 => FastTag<Inventory_Character>.FindByID("角色仓库");
    /// <summary>
    /// 敌人角色背包
    /// </summary>
    public static Inventory_Character 敌人角色仓库 => FastTag<Inventory_Character>.FindByID("敌人角色仓库");
    /// <summary>
    /// 道具背包
    /// </summary>
    public static Inventory_Prop 道具仓库 => FastTag<Inventory_Prop>.FindByID("道具仓库");
    public static VCInputMove2D Camera_Control => FastTag<VCInputMove2D>.FindByID("相机移动控制");

    public static Chunk_Control Chunk_Control => FastTag<Chunk_Control>.FindByID("Chunk_Control");


    private static LayerPanel _backpanel;
    public static LayerPanel backpanel
    {
        get
        {
            // A Unity object that has been destroyed compares equal to null. So after the cached
            // panel is destroyed, the next read searches again.
            if (_backpanel == null)
            {
                _backpanel= FishTools.FishUtility.FindComponent<LayerPanel>("回撤区域",true);
            }
            return _backpanel;
        }
    }


    private static LayerPanel _mappanel;
    public static LayerPanel mappanel
    {
        get
        {
            if (_mappanel == null)
            {
                _mappanel= FishTools.FishUtility.FindComponent<LayerPanel>("MapPanel", true);
            }
            return _mappanel;
        }
    }
    #endregion
}
