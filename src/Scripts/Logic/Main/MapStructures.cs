/*
 * Declares map data types: tile ownership and content kinds, a rectangular area, a march summary
 * built around a BaseBasic leader, and a cached tile record keyed by a global id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public enum TILE_BELONG_TYPE {
    SELF,
    ALLIANCE,
    OTHER,
    NORMAL
}

public enum TILE_CONTENT_TYPE {
    RESOURCE,
    /// <summary>
    /// ITEMS is set to 2, so the value 1 has no name.
    /// </summary>
    ITEMS = 2
}

public struct MapArea {
    public int left;
    public int right;
    public int top;
    public int bottom;
}

public struct MarchBaseBrief {
    public BaseBasic leader;
    public string allianceName;
    public double distance;
    public long moveTime;
    public long marchTime;
    public int troopsNum;
    public long scoutTroopNum;
    public long allTroopNum;
    public int maxBuildingLevel;
    public string icon;
}

public struct MapCacheNode {
    public long globalId;
    /// <summary>
    /// tile_data is an untyped Hashtable, so each value read from it must be cast.
    /// </summary>
    public Hashtable tile_data;
    public List<long> action_ids;
    public long req_time;
}
