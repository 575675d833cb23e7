using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

/// <summary>
/// Lists are null in a default instance and shared between copies; leaderHero is a nested struct
/// copied with it.
/// </summary>
public struct ReportDispatchParam {
    /// <summary>
    /// Report params
    ///  如日志类型为兵种重新派遣时返回兵种数组，格式如 [{tid:5, tier:3,count:100}]
    /// </summary>
    public List<TroopSize> troopSize;
    /// <summary>
    /// 重新派遣资源 
    /// </summary>
    public List<Resource> resource;
    /// <summary>
    /// 日子类型为重新派遣时返回领导者信息，包含英雄ID、等级、经验值
    /// </summary>
    public ReportHero leaderHero;
}
