using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A healing of wounded troops in progress, from its action.
/// </summary>
public struct TroopHealingBrief
{
    public long endTime;
    public long total;
    public int per;
    public int fbTaskId;
    public int nId;
    public int injuryCount;
    public bool isUpping;
    public string sIconName;
    public string sTroopName;
    public int nType;
    public long actionId;
    public long m_timeLeft { get { return endTime; } }
}
