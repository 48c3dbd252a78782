using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable so Unity can store it with saved data.
/// </summary>
[Serializable]
public class FightDATA
{
    public int rounds = 0;
    public List<RoundDATA> rounds_data = new();
}
