/*
 * MAINTAIN_STATUS counts from NORMAL at 0 to ADVICE_UPDATE at 4. MaintainInfo carries a type
 * number, a start and end time, and a notice's title, description and url.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public enum MAINTAIN_STATUS {
    NORMAL = 0,
    TO_MAINTAIN,
    MAINTAINING,
    FORCE_UPDATE,
    ADVICE_UPDATE
}

public struct MaintainInfo {
    public int type;
    public long startTime;
    public long endTime;
    public string desc;
    public string title;
    public string url;
}
