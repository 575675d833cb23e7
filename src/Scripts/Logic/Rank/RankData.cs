/*
 * Provides ranking data: one ranked entry, a player profile, a brief that pairs an entry with
 * server and type names, and a detail page with the player's own entry, the top entries and a page
 * count.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public struct Rank {
    public int rank;
    public int heroLevel;
    public int vipLevel;
    public string icon;
    public string name;
    public int headFrame;
    public long score;
    public int id;
    public int type;
    public int allianceId;
    public string alliancelName;
}

public struct RankPlayerInfo {
    public string name;
    public int heroLevel;
    public int vipLevel;
    public string icon;
    public int headFrame;
    public int headBg;
    public int heroIcon;
    public int uid;
    public int ulevel;
    public string alname;
    public int alposition;
    public int uforce;
    public int aid;
}

public struct RankBrief {
    public Rank rankInfo;
    public string serverName;
    public long updateTime;
    public string typeName;
    /// <summary>
    /// rank returns a copy of the rankInfo struct, so changes made to that copy do not reach
    /// rankInfo.
    /// </summary>
    public Rank rank { get { return rankInfo; } }
}

public struct RankDetail {
    public long updateTime;
    public string nextUpdateTime;
    public string tips;
    public Rank myRank;
    public int currentIndex;
    public List<Rank> top100s;
    public int size;
    public string type;
    public const int PAGE_SIZE = 10;            //每页的名次数
    /// <summary>
    /// Rounds up by adding PAGE_SIZE - 1 before the integer division, and never returns less than
    /// 1. For example, size 25 gives 34 / 10 = 3, size 10 gives 1, and size 0 gives 0, which is
    /// raised to 1.
    /// </summary>
    public int total_page { get { return Mathf.Max(1, (size + PAGE_SIZE - 1) / PAGE_SIZE); } }
}
