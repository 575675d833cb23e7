/*
 * Provides resource list data: one row per item or resource with production, capacity and buff
 * timing, and a summary holding the rows with population and storage totals. Both expose fields
 * under second names through read-only properties.
 */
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
    public string TableName { get { return resourceName; } }
    public string iconUrl;
    public string ResIcon { get { return iconUrl; } }
    public int itemNum;
    public long useDuration;
    public int type;
    /// <summary>
    /// TableId and iconType both return type, so they are always equal.
    /// </summary>
    public int TableId { get { return type; } }
    public int iconType { get { return type; } }
    public int function;
    public bool vaild;
    public long usefulTime;
    public long modifyTimestamp;
    public bool canBuy;
    public long usefulEndTime;
    public int resourceProduction;
    public int Production { get { return resourceProduction; } }
    public long resourceTotalAmount;
    public int resourceUpkeep;
    public int resourceCapacity;
    public bool isMain;
    public bool HasMax;
    public bool isBounded;
    /// <summary>
    /// BufferFlag returns isBounded and BuffEndTime returns finishTime, whereas BuffStartTime is a
    /// plain field.
    /// </summary>
    public bool BufferFlag { get { return isBounded; } }
    public long buffID;
    public long finishTime;
    public long BuffEndTime { get { return finishTime; } }
    public int normalAmount;
    public long BuffStartTime;
}

public struct ResourceListBrief {
    public int battleFreePopulation;
    public int freePopulation;
    public long totalResourceCount;
    public List<ResourceItemBrief> resourceInfos;
    /// <summary>
    /// Returns the same List as resourceInfos. Since ResourceItemBrief is a struct, each element
    /// read from it is a copy that must be stored back by index.
    /// </summary>
    public List<ResourceItemBrief> resourceLists { get { return resourceInfos; } }
    public int totalCitizens;
    public int currentCitizens;
    public int totalPopLimit;
    public int StorageTime;
    public long Protectable;
}
