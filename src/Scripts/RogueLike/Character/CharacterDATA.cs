/*
 * Serializable stats for one character. Level is derived from exp against the CharacterRule
 * thresholds, and AddEXP raises exp and lets LevelUP apply a stat bonus when the level changes.
 * SetDATA resets the base stats and sets current HP to max.
 */
using System;
using FishTools.EasyUI;
using UnityEngine;

[Serializable]
public class CharacterDATA : BaseItemDATA<CharacterType>
{
    public string customName = "default";
    public int maxhp = 10;
    [SerializeField] int _curhp = 10;
    /// <summary>
    /// Values above maxhp are lowered to maxhp; lower values, negatives included, are stored as
    /// given.
    /// </summary>
    public int curhp { get => _curhp; set { _curhp = Mathf.Min(value, maxhp); } }
    public int attack = 1;
    public int power = 1;
    [Range(0, 2)]
    public float weight = 1;
    public int exp;
    [SerializeField] int curlevel = 0;
    public Vector2 position;
    public bool isFight;

    public int LEVEL
    {
        get
        {
            // Thresholds are lower bounds: exp 2500 is at least L2 but below L3, so LEVEL is 2 and
            // NextLevelEXP is 3000. From L4 on, LEVEL stays 4 and NextLevelEXP is 0.
            if (exp < CharacterRule.L1)
                return 0;
            else if (exp < CharacterRule.L2)
                return 1;
            else if (exp < CharacterRule.L3)
                return 2;
            else if (exp < CharacterRule.L4)
                return 3;
            else
                return 4;
        }
    }
    public int NextLevelEXP
    {
        get
        {
            if (exp < CharacterRule.L1)
                return CharacterRule.L1;
            else if (exp < CharacterRule.L2)
                return CharacterRule.L2;
            else if (exp < CharacterRule.L3)
                return CharacterRule.L3;
            else if (exp < CharacterRule.L4)
                return CharacterRule.L4;
            else
                return 0;
        }
    }

    public void SetDATA(CharacterType type, int maxhp, int attack, int power, int weight, string customName)
    {
        this.maxhp = maxhp;
        _curhp = maxhp;
        this.attack = attack;
        this.power = power;
        this.customName = customName;
        this.type = type;
        this.weight = weight;
    }

    public void LevelUP()
    {
        // The bonus is applied once per change, not once per level: going from 0 to 2500 exp in
        // one AddEXP moves curlevel from 0 to 2 but adds only one set of +10 HP, +5 attack and +5
        // power.
        if (LEVEL != curlevel)
        {
            curlevel = LEVEL;
            maxhp += 10;
            _curhp += 10;
            attack += 5;
            power += 5;
        }
    }

    public void AddEXP(int exp)
    {
        this.exp += exp;
        LevelUP();
    }
}
