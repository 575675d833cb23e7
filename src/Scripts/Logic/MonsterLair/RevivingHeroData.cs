/*
 * Holds one hero's revive progress: revive, end and remaining times, a progress string and
 * percentage, ownership, a stop flag, an icon and an action id.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public struct RevivingHeroDetail {
    public int heroId;
    public string name;
    public int heroLevel;
    public long reviveTime;
    public long lastSeconds;
    public long endTime;
    public long leftTime;
    public string progress;
    public bool isOwn;
    public long total;
    /// <summary>
    /// revTotalTime is a read-only alias of total.
    /// </summary>
    public long revTotalTime { get { return total; } }
    public int per;
    public int fbTaskId;
    public bool bStopAvailable;
    public string sIconName;
    public long action_id;
}
