/*
 * Static registry of units that can act during a round. Round polls it to decide when an action is
 * finished and which acting unit the camera should focus next.
 */
using System.Collections.Generic;
using FishTools;
using UnityEngine;

public interface IRoundAction
{
    public static List<IRoundAction> All = new();
    bool IsAction { get; }
    Transform transform { get; }
    int Cost { get; }
    static void Register(IRoundAction iAction) => All.Add(iAction);
    static void UnRegister(IRoundAction iAction) => All.Remove(iAction);
    /// <summary>
    /// Returns the first registered entry still acting, or null when none is; Round passes the
    /// result to FollowFocus.
    /// </summary>
    static IRoundAction Available()
    {
        foreach(var cur in All)
            if(cur.IsAction)
            {
                return cur;
            }
        return null;
    }
    static bool IsAllSettled()
    {
        foreach(var cur in All)
            if(cur != null && cur.IsAction)
            {
                return false;
            }
        return true;
    }
}
