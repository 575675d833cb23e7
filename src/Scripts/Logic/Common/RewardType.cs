/*
 * Numbers reward kinds from ITEM at 0 to ALLIANCE_CONTRIBUTION at 16. END, at 17, equals the count
 * of the kinds before it.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public enum RewardType {
    ITEM,
    GEM,
    HONOR,
    RESOURCE,
    LOYALTY_FUND,
    TROOP,
    EXP,
    POPULATION,
    DRAGON_CARD,
    MATERIAL,
    CRYSTAL,
    EQUIP,
    BUILDING,
    RESEARCH,
    PLAYER,
    ALLIANCE_GIFT,
    ALLIANCE_CONTRIBUTION,
    END
};
