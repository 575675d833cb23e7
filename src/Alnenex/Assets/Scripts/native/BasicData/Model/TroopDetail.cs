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
    public List<Requirement> requirement_list { get { return requireList; } }
    public List<Requirement> m_requires { get { return requireList; } }
    public int max_count { get { return trainNum; } }
    public int m_leftAmount { get { return trainNum; } }
    public int dismiss_count { get { return troopNum; } }
    public int m_woundedAmount { get { return troopNum; } }
}
