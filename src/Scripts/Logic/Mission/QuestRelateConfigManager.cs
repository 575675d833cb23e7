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
    RESEARCH,
    ARMY,
    WAR,
    OTHER,
    ALLIANCE,
    BUILDING
}
