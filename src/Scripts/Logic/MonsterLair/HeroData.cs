/*
 * Provides two hero shapes: a short brief for lists, and a detail record with level, experience,
 * health, position, revive time, state and cost.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public struct HeroBrief {
    public int type;
    public string name;
    public int heroLevel;
    public string icon;
    public int nId;
}

public struct HeroDetail {
    public int heroId;
    /// <summary>
    /// hero_id, level and m_total_needed_exp are read-only and return heroId, heroLevel and
    /// nNextLevelExp; changing them means writing those fields.
    /// </summary>
    public int hero_id { get { return heroId; } }
    public string name;
    public int type;
    public int heroLevel;
    public int level { get { return heroLevel; } }
    public int heroExp;
    public int quality;
    public int heroHp;
    public int posId;
    public string posIcon;
    public long reviveTime;
    public int skillPoint;
    public bool isInHospital;
    public int nState;
    public int nAssignPos;
    public double sCustomName;
    public int nProgress;
    public int nNextLevelExp;
    public int m_total_needed_exp { get { return nNextLevelExp; } }
    public int nCost;
    public string sIconName;
    public bool isFree;
}
