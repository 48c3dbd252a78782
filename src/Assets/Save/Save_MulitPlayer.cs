/*
 * Declares a save component with an empty serializable data type, the "Save_Mult" tag, and a
 * helper that builds JSON paths under the "Save_Mulitplayer" folder.
 */
using FishTools;
using UnityEngine;
using FishTools.SaveTool;

public class Save_MulitPlayer : MonoBehaviour, IFastTag<Save_MulitPlayer>
{
    [System.Serializable]
    public class Player_DATA
    {

    }

    public Player_DATA datas;

    public string fid = "Save_Mult";
    public string FID => fid;
    public static string GetPath(string savename) => SaveSystem.Path("Save_Mulitplayer") + savename + ".json";

    public void LoadData()
    {
    }

    public void SaveData()
    {
    }
}
