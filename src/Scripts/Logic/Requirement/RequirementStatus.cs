/*
 * Requirement check results: OK is 0, and the three lack reasons take 1 to 3.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public enum REQUIREMENT_STATUS {
    OK,
    LACK_RESOURCE,
    LACK_ITEM,
    LACK_PRECONDITION
}
