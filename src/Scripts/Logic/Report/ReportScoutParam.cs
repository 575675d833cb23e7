using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

/// <summary>
/// List fields such as resInWarehouse and building start null and are shared by copies; title,
/// fighting, attacker and defender are nested structs copied in full.
/// </summary>
public struct ReportScoutParam {
    /// <summary>
    /// 等级
    /// </summary>
    public int lv;
    /// <summary>
    /// title 贡献值
    /// </summary>
    public ReportWarTroopsResult title;
    /// <summary>
    /// 战力
    /// </summary>
    public ReportWarTroopsResult fighting;
    /// <summary>
    /// 联盟贡献值
    /// </summary>
    public int allianceContribute;
    public int populationSpace;
    /// <summary>
    /// 仓库资源信息
    /// </summary>
    public List<Resource> resInWarehouse;
    /// <summary>
    /// 建筑资源信息
    /// </summary>
    public List<BuildingBasic> building;
    /// <summary>
    /// 研究所
    /// </summary>
    public List<ResearchBasic> tech;
    /// <summary>
    /// 驻军
    /// </summary>
    public List<TroopSize> camp;
    public List<ReportHelperReinforce> helperReinforces;
    public ReportHero heroInfo;
    public ReportWarTroopsResult attacker;
    public ReportWarTroopsResult defender;
    public int destType;
    public int destStatus;
}
