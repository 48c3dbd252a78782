/*
 * Runs game setup on Start. Initialisation invokes the initEvent listeners first, then loads save
 * data through the Save found under ID "Save", then initialises the RoomManager found under "RM".
 * Any exception in these steps loads the "GameStart" scene instead.
 */
using FishTools;
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Events;
public class GamePlayManager : MonoBehaviour
{
    public UnityEvent initEvent = new UnityEvent();
    /// <summary>
    /// This is looked up by FastTag ID on every access rather than cached.
    /// </summary>
    public Save SAVE => FastTag<Save>.FindByID("Save");
    public RoomManager RM => FastTag<RoomManager>.FindByID("RM");
    public Settings_Config settings;
    private void Start()
    {
        Stopwatch sw = Stopwatch.StartNew();

        GameInit();

        sw.Stop();
    }

    /// <summary>
    /// 游戏初始化
    /// 游戏初始化之前必须完成其他组件的构建
    /// </summary>
    public void GameInit()
    {

        try
        {
            initEvent?.Invoke();
            SAVE.LoadData();
            RM?.Init();
        }
        catch (Exception)
        {
            // Any failure, including a missing Save, returns to the start scene.
            FishUtility.LoadScene("GameStart");
        }
    }
}
