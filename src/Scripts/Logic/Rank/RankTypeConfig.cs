/*
 * RANK_TYPE has four player rankings at 0 to 3 and four alliance rankings at 4 to 7. RANK_CLASS
 * splits them into player (0) and alliance (1).
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public enum RANK_TYPE {
    PLAYER_CHAMPION = 0,
    PLAYER_FORCE,
    PLAYER_FORCE_KILL,
    PLAYER_FORCE_GOT,
    ALLIANCE_CHAMPION,
    ALLIANCE_FORCE,
    ALLIANCE_FORCE_KILL,
    ALLIANCE_FORCE_GOT
}

public enum RANK_CLASS {
    PLAYER_RANK = 0,
    ALLIANCE_RANK,
}
