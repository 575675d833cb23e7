/*
 * Declares four small guide enums: scroll direction, UI level, which base and which scene. Each
 * counts from 0, and BOTH is 2 in the last two.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public enum GUIDE_SCROLL_CAMERA_DIRECTION {
    VERTICAL,
    HORIZONTAL
}

public enum GUIDE_UI_TYPE
{
    NORMAL,
    MIDDLE,
    ADVANCED
}

public enum GUIDEBASE {
    MAINBASE,
    BRANCHBASE,
    BOTH
}

public enum GUIDESCENETYPE {
    MAINSCENE,
    WORLDMAP,
    BOTH
}
