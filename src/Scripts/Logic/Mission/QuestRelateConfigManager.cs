using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public enum QUEST_RELATE_TYPE {
    UPGRADE_BUILDING,
    CONSTRUCT_BUILDING,
    UPGRADE_RESEARCH,
    INCREASE_PRODUCTION,
    OPEN_BASE,
    TRAIN_TROOP,
    ATTACK_PLAYER,
    ROB_RESOURCE,
    LEVEL_UP,
    OTHERS
}

public enum QUEST_CATEGORY {
    ECONOMY,
    /// <summary>
    /// Declaration order is not value order: ARMY and WAR follow as 4 and 5, and each value from 0
    /// to 7 appears once.
    /// </summary>
    RESEARCH = 3,
    ARMY,
    WAR,
    OTHER = 7,
    ALLIANCE = 2,
    BUILDING = 6,
    // the quest window's tabs are ECONOMY (the empire's quests), DAILY and ALLIANCE, as the time quests' types 1 and 2
    DAILY = 1
}
