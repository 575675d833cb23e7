using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

/// <summary>
/// Holds one quest's full detail, including its text, progress and percentage, limits, category,
/// reward data and an awards list, with three read-only aliases.
/// </summary>
public struct QuestDetail {
    public int id;
    public string title;
    public string content;
    public int status;
    public string progress;
    public string proDesc;
    public int percent;
    public int limitCount;
    public List<Reward> awards;
    public int order;
    public int limitLevel;
    public int category;
    public string shortDesc;
    public int characterId;
    public int rewardType;
    public int rewardSubType;
    public int rewardNum;
    public string iconName;
    public int target;
    /// <summary>
    /// targetId returns rewardSubType, not target. icon returns iconName, and reward_list returns
    /// the same list as awards, so it is null when awards was never set.
    /// </summary>
    public int targetId { get { return rewardSubType; } }
    public string icon { get { return iconName; } }
    public List<Reward> reward_list { get { return awards; } }
}
