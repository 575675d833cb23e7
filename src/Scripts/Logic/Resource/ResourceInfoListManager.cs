using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public struct ResourceItemBrief {
    public int itemId;
    public string resourceName;
    public string iconUrl;
    public int itemNum;
    public long useDuration;
    public int type;
    public int function;
    public bool vaild;
    public long usefulTime;
    public long modifyTimestamp;
    public bool canBuy;
    public long usefulEndTime;
}

public struct ResourceListBrief {
    public int battleFreePopulation;
    public int freePopulation;
    public long totalResourceCount;
    public List<ResourceItemBrief> resourceInfos;
}
