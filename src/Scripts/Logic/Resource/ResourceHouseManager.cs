/*
 * RESOURCE_HOUSE_TYPE numbers states from NORMAL at 0 to LOW_PRODUCTIVITY at 5. ResourceHouseBrief
 * holds one resource's counts, capacity and ratios.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public enum RESOURCE_HOUSE_TYPE {
    NORMAL    = 0,
    NOT_IN_WILD,
    FULL_CAPACTIY,
    NO_PRODUCTIVITY,
    WILD_USE_OFF,
    LOW_PRODUCTIVITY
}

public struct ResourceHouseBrief {
    public int resourceType;
    public string name;
    public string iconUrl;
    public long count;
    public long maxCount;
    /// <summary>
    /// need_exp returns maxCount.
    /// </summary>
    public long need_exp { get { return maxCount; } }
    public float capacityPercent;
    public float ratio;
    public int activeStatus;
    public int totalCapacity;
}
