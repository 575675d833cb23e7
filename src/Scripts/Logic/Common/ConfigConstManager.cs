/*
 * Defines two icon id sets. ICON_TYPE is public and jumps between explicit values. ICON_MISSING_ID
 * has no access modifier, so it is internal to the assembly.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public enum ICON_TYPE {
    BASE_ICON = 1,
    BUILDING = 4,
    /// <summary>
    /// An unnumbered member continues from the value before it: RESOURCE is 5, and the run goes up
    /// to TROOP_CATEGORY at 10.
    /// </summary>
    RESOURCE,
    RESEARCH,
    TROOP,
    ITEM,
    BUFF_INFO,
    TROOP_CATEGORY,
    QUEST_DEFAULT = 17,
    MARCH = 18,
    REPORT_ILLUST = 30,
    /// <summary>
    /// Counting on from REPORT_ILLUST at 30, EXP is 31 and CONTRIBUTE_STAR is 40.
    /// </summary>
    EXP,
    HERO,
    TIME_QUEST,
    TIP,
    EVENT,
    ALLIANC_GIFT,
    HERO_POS,
    HERO_MIN_POS,
    MAP_ARROW,
    CONTRIBUTE_STAR,
    HERO_MIN_POS2 = 42,
    IAP_TITLE = 46,
    LANGUAGE,
    PERSON_ILLUST = 60,
    MAIL_ICON = 83,
    BASE_ID = 87,
    RESEARCH_TYPE = 101,
    ACTION_ICON = 103,
    REPORT_TYPE = 104,
    RESOURCE_MIN_ICON = 105,
    LOADING_BG = 200,
    LOADING_TITLE = 201,
    ICON_MISSING = 1000
}

/// <summary>
/// Values skip 7, 11, 12, 14 and 24 to 28; for example, MARCH_CAMP is 8, EMBASSY_TROOP 13 and
/// CAN_LEVEL_UP 29.
/// </summary>
enum ICON_MISSING_ID {
    GEM = 0,
    CROSS,
    LOYALTY_FUND,
    ALLIANCE,
    PLAYER,
    MARCH_TRANSPORT,
    MARCH_REINFORCE,
    MARCH_CAMP = 8,
    MARCH_BUILD,
    MARCH_REASSIGN,
    EMBASSY_TROOP = 13,
    IAP_DETAIL_ICON = 15,
    BUILDING_MIN_ICON,
    RESEARCH_MIN_ICON,
    WARING_ICON,
    REQUIRE_ITEM_ICON,
    REQUIRE_POPULATION_ICON,
    REPORT_SCOUT_WIN,
    REPORT_SCOUT_LOSE,
    IDFA_AD,
    CAN_LEVEL_UP = 29,
}
