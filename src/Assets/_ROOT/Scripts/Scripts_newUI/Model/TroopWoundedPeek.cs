using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hospital at a glance: its wounded troops, how many are wounded or healing, and the room left.
/// </summary>
public struct TroopWoundedPeek
{
    public long injuryCountMax;
    public long injuryCount;
    public long nTrueSpare;
    public List<TroopWoundedBrief> list;
}
