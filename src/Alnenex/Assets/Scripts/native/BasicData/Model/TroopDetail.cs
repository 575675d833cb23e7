using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A kind of troop to train or heal: its attributes, its requirements and how many can be done.
/// </summary>
public struct TroopDetail
{
    public int troopId;
    public string troopIcon;
    public TroopAttribute attribute;
    public List<Requirement> requireList;
    public int troopState;
    public string troopTips;
    public bool isResEnough;
    public int troopNum;
    public string troopName;
    public string troopDesc;
    public int trainNum;
    public int trainTime;
}
