/*
 * Lists item categories MISC through MATERIAL as 0 to 5, with NONE at 6 after the last of them.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public enum ITEM_CATEGORY
{
    MISC,
    SPEED_UP,
    COMBAT,
    RESOURCE,
    CHEST,
    MATERIAL,
    NONE
}
