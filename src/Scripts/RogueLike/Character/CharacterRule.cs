/*
 * Static rules for characters: experience thresholds for levels, a pool of names, and base stats
 * per CharacterType. Get_Random_Character uses these to build new CharacterDATA with a random
 * name.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CharacterRule
{
    /// <summary>
    /// Experience bounds read by CharacterDATA.LEVEL and NextLevelEXP: reaching L1 gives level 1,
    /// and so on up to level 4 at L4.
    /// </summary>
    public const int L1 = 1000;
    public const int L2 = 2000;
    public const int L3 = 3000;
    public const int L4 = 4000;
    public const float baseHealth = 12;
    public static List<string> Names;
    static CharacterRule()
    {
        Names = new List<string>
        {
            "Mimi",
            "Lala",
            "Pipi",
            "Koko",
            "Tutu",
            "Bobo",
            "Nini",
            "Zuzu",
            "Coco",
            "Didi",
            "Lulu",
            "Momo",
            "Fafa",
            "Pupu",
            "Toto",
            "Yoyo",
            "Pipi",
            "Chuchu",
            "Lili",
            "Poko",
            "Kiki",
            "Riri",
            "Fufu",
            "Tata",
            "Bibi",
            "Dodo",
            "Nono",
            "Pepe",
            "Juju",
            "Zaza",
        };
    }

    public static string GetRandomName()
    {
        // Unity's integer Random.Range excludes the upper bound, so every index from 0 to Count -
        // 1 can be drawn, and a name listed twice is drawn twice as often.
        return Names[Random.Range(0, Names.Count)];
    }

    public static void ResetDATA(CharacterDATA data, CharacterType type)
    {
        // The name is drawn even for types without a case; those types leave data unchanged
        // through the default branch.
        string customName = GetRandomName();
        switch (type)
        {
            case CharacterType.Sailor:
                // Arguments are maxhp, attack, power and weight, in that order, so a Sailor starts
                // with 20 HP, 5 attack, 16 power and weight 2.
                data.SetDATA(type, 20, 5, 16, 2, customName);
                break;
            case CharacterType.Lookout:
                data.SetDATA(type, 10, 4, 8, 1, customName);
                break;
            case CharacterType.Mechanic:
                data.SetDATA(type, 8, 9, 6, 1, customName);
                break;
            case CharacterType.Helm:
                data.SetDATA(type, 15, 4, 10, 1, customName);
                break;
            case CharacterType.Cook:
                data.SetDATA(type, 16, 6, 12, 2, customName);
                break;
            case CharacterType.WitchDoctor:
                data.SetDATA(type, 8, 2, 8, 1, customName);
                break;
            case CharacterType.MoonBeast:
                data.SetDATA(type, 40, 0, 0, 3, customName);
                break;
            case CharacterType.Ghost:
                data.SetDATA(type, 6, 15, 10, 1, customName);
                break;
            case CharacterType.Succubus:
                data.SetDATA(type, 16, 5, 12, 1, customName);
                break;
            default:
                break;
        }
    }

    public static CharacterDATA Get_Random_Character(CharacterType type)
    {
        // For a type without a case, the fresh CharacterDATA keeps its field defaults.
        CharacterDATA data = new CharacterDATA();
        ResetDATA(data, type);
        return data;
    }
}
