/*
 * A shop room. Starting a walk into it opens the back panel and forces the "Shop" panel under key
 * "商店". Ending the walk closes the back panel. Gen_Shop seeds Unity's random generator with the
 * shared map seed.
 */
using DG.Tweening;
using FishTools;
using FishTools.EasyUI;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 种子化房间
/// </summary>
public class R_Shop:Room
{
    public UIConfig uiconfig;
    public BasePanel panel;
    public void Gen_Shop()
    {
        Random.InitState(seed);
    }

    public override void OnStartWalk()
    {
        MG.backpanel.Open();
        panel = uiconfig.ForcePanel("Shop", "商店",true);
    }

    public override void OnEndWalk()
    {
        MG.backpanel.Close();
        Debug.Log("离开商店");
    }
}
