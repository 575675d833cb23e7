using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of died troops in the altar's list.
/// </summary>
public struct TroopDiedBrief
{
    public long id;
    public int cidx;
    public long joinTime;
    public long deadTime;
    public Coord pos;
    public string resurgenceType;
    public string iconName;
    public int totalForce;
    public int rebuildCost;
    public int deadType;
}
