using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A kind of troop as the troop lists show it: its config row and how many the city holds.
/// </summary>
public struct TroopBrief
{
    public int troopId;
    public string icon;
    public int grade;
    public int troopType;
    public int troopTier;
    public int num;
    public bool canSelect;
    public bool isDefalut;
    public string troopName;
    public string troopDesc;
    public int troop_id { get { return troopId; } }
}
