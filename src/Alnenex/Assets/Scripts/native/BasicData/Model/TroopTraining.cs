using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A training of troops in progress, from its action.
/// </summary>
public struct TroopTraining
{
    public long endTime;
    public bool isAccelerating;
    public long acceleratingEndTime;
    public bool haveBoost;
    public int troopId;
    public string icon;
    public string troopName;
    public int trainNum;
    public int troopType;
    public long actionId;
    public long total;
    public long end_time { get { return endTime; } }
}
