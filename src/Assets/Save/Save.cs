/*
 * Keeps the current save's Datas and moves it between a JSON file and the inventories and room
 * manager reached through MG. LoadData reads the file named by datas.savename and hands each part
 * to its target; SaveData gathers their state back into datas and writes the same file, so
 * datas.savename must be set before either call.
 */
using FishTools;
using FishTools.SaveTool;
using FishTools.EasyUI;
using UnityEngine;
using UnityEngine.Events;
using Cinemachine;
using TMPro;
using UnityEngine.UI;
using System.IO;
using System;

public class Save : BaseSingletonMono<Save>, IFastTag<Save>
{
    public string FID => fid;
    public string fid = "Save";
    public Datas datas;
    public static string Directory => SaveSystem.Path("Save");
    /// <summary>
    /// The path is plain string concatenation, so the save name "default" becomes Directory
    /// followed by "default.json".
    /// </summary>
    public static string GetPath(string savename) => Directory + savename + ".json";

    public Inventory_Prop 道具仓库 => MG.道具仓库;
    public Inventory_Character 角色仓库 => MG.角色仓库;

    public RoomManager 地图管理器 => MG.room_manager;

    // 加载数据
    public void LoadData()
    {
        // The file name is read from the current datas, and the loaded object then replaces it;
        // any target that is null is skipped rather than raising an error.
        datas = SaveSystem.LoadFromJSON<Datas>(GetPath(datas.savename));
        道具仓库?.Download(datas.propdata, true);
        角色仓库?.Download(datas.characterdata, true);
        地图管理器?.DownLoad(datas.map_info);
    }

    public void SaveData()
    {
        datas.propdata = 道具仓库?.Upload();
        datas.characterdata = 角色仓库?.Upload();
        datas.map_info = 地图管理器?.UpLoad();
        SaveSystem.SaveToJson(GetPath(datas.savename), datas);
    }

    // ============== 数据结构 ==============
    [System.Serializable]
    public class Datas
    {
        public string savename = "default";            // 存档名
        public int fight_limitcount = 5;
        public int point = 3;

        public RoomManager.DATA map_info = new RoomManager.DATA();
        public InventoryData <PropDATA> propdata = new InventoryData<PropDATA>();
        public InventoryData <CharacterDATA> characterdata = new InventoryData<CharacterDATA>();
        public Datas(string name)
        {
            savename = name;
        }
    }
}
