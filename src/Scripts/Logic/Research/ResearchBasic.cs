/*
 * A short form of one research: its id, level, status, name, icon url and a castle level.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public struct ResearchBasic {
    public int researchId;
    public int level;
    public int status;
    public string name;
    public string iconUrl;
    public int castleLevel;
}
