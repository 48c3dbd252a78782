using UnityEngine;

/// <summary>
/// 船的相关功能
/// </summary>
public abstract class Ship:MonoBehaviour
{

    /// <summary>
    /// The only data shared by every ship type.
    /// </summary>
    public string customName;


}
