using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A kind of wounded troop waiting in the hospital.
/// </summary>
public struct TroopWoundedBrief
{
    public int nId;
    public string sIconName;
    public int nPowerBase;
    public int nTimeBase;
    public int nInjury;
    public bool isQuenchedHardware;
    public string sName;
    public string sNote;
}
