/*
 * Numbers help topics in three bands: building topics 0 to 17 and 117 to 124, world map topics 100
 * to 106, and other topics 200 to 202.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public enum HELP_ID{
    // building
    MAIN_BASE = 0,
    SUB_BASE,
    FACTORY,
    HOUSE,
    RESEARCH,
    WATCH_TOWER,
    EMBASSY,
    HOSPITAL,
    WAREHOUSE,
    RALLY_FIELD,
    FUEL_MINE,
    OIL_MINE,
    IRON_MINE,
    CASH_MINE,
    URANIUM_MINE,
    TITANNIUM_MINE,
    ALTER,
    INN,
    /// <summary>
    /// SUB_FACTORY restarts the count at 117, so the sub-building ids run up to SUB_TITANNIUM_MINE
    /// at 124. That keeps them above LAKE at 106, with no clash.
    /// </summary>
    SUB_FACTORY = 117,
    SUB_HOUSE,
    SUB_FUEL_MINE,
    SUB_OIL_MINE,
    SUB_IRON_MINE,
    SUB_CASH_MINE,
    SUB_URANIUM_MINE,
    SUB_TITANNIUM_MINE,
    // world map resource
    PLAYER_INFO = 100,
    ALLIANCE,
    ALLIANCE_HELP,
    RESOURCE_TILE,
    NORMAL_TILE,
    ALLIANCE_MEMBER,
    LAKE,
    // misc
    ALLIANCE_GIFT = 200,
    DAILY_QUEST,
    ALLIANCE_QUEST,
}
