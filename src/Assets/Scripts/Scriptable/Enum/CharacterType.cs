/// <summary>
/// Unity saves enum fields as integers; append new characters at the end, never reorder.
/// </summary>
public enum CharacterType
{
    Sailor, // 水手
    Lookout, // 瞭望员
    Mechanic, // 机械师
    Helm, // 舵手
    Cook, // 厨师
    WitchDoctor, // 巫医
    Ghost, // 幽灵
    MoonBeast, // 月亮兽人
    Succubus, // 魅魔
}
