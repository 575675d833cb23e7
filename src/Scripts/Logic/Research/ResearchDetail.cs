/*
 * Holds the full detail of one research: levels, status, texts, finish and build times, gem costs,
 * requirements, effect and queue id.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public struct ResearchDetail {
    public int researchId;
    /// <summary>
    /// research_id and gems_to_research are read-only aliases of researchId and instantGem;
    /// instantCost is a separate field.
    /// </summary>
    public int research_id { get { return researchId; } }
    public int level;
    public int maxLevel;
    public int status;
    public string iconUrl;
    public int categoryId;
    public string name;
    public string desc;
    public string personSay;
    public long finishTime;
    public int leftBuildTime;
    public int instantGem;
    public int gems_to_research { get { return instantGem; } }
    public List<Requirement> require;
    public int buildTime;
    public long effect;
    public int nextLevel;
    public string nextLevelDesc;
    public int instantCost;
    public long queue_id;
}
