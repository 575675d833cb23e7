using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public enum REPORT_TYPE {
    /// <summary>
    /// 侦查
    /// </summary>
	SCOUT,
    /// <summary>
    /// 掠夺
    /// </summary>
    ROB,
    /// <summary>
    /// 抢夺
    /// </summary>
	KICK,
    /// <summary>
    /// 开拓
    /// </summary>
    EXPAND,
    /// <summary>
    /// 运输
    /// </summary>
    TRANSPORT,
    /// <summary>
    /// 增援
    /// </summary>
	REINFORCE,
    /// <summary>
    /// 重置防御部队(赋予)
    /// </summary>
	REASSIGN,
    /// <summary>
    /// 屠杀
    /// </summary>
	SLAUGHTER,
    /// <summary>
    /// INVALID is 8, directly after the eight real types 0 to 7.
    /// </summary>
    INVALID
}

public enum REPORT_RESULT {
	WIN,
    LOSE,
    TARGET_CHANGE,
    TARGET_PEACETIME,
    SAME_ALLIANCE,
    DIFF_ALLIANCE,
    TARGET_HAS_UID,
    TARGET_REINFORCE_FULL
}

public enum REPORT_HERO_STATUS {
    ALIVE,
    DEAD
}

public enum REPORT_TITLE_TYPE {
    REASSIGN,
    BATTLE,
    RELIC,
    /// <summary>
    /// INVALID here is 3; it shares the name, not the value, with REPORT_TYPE.INVALID.
    /// </summary>
    INVALID
}
