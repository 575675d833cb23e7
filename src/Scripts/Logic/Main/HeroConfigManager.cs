/*
 * Hero states on one line, numbered NORMAL 0 through POS_BUILDING 7 in order.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public enum HERO_STATUS {
    NORMAL, MARCHING, DEAD, REVIVING, POS_RESOURCE, POS_WAR, POS_RESEARCH, POS_BUILDING
}
