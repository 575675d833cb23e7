using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of died troops with the troops it holds and the gems to recruit them again.
/// </summary>
public struct TroopDiedDetail
{
    public long diedId;
    public int castleIdx;
    public long joinTime;
    public long diedTime;
    public Coord pos;
    public string typeDesc;
    public int totalForce;
    public int troopNumber;
    public List<TroopBrief> troopList;
    public int recuitCostGems;
}
