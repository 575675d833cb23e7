/*
 * Carries one event's summary for display: owner and alliance ids, names and descriptions, start
 * and end times, current and maximum score, status, type, icon, a cross-server flag, and counts of
 * past events and of claimable ones.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public struct EventBreif {
    public long uid;
    public int allianceId;
    public string name;
    public string desc;
    public string vipDesc;
    public string allianceName;
    public long starttime;
    public long endtime;
    public int maxScore;
    public int curScore;
    public int status;
    public bool VIP;
    public int type;
    public string typeString;
    public string iconName;
    public bool isCrossSvr;
    public int hisEventsCount;
    public int hisCanClaimCount;
}
