/*
 * Pairs a link string with a score value and a display label.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public struct EventScoreRule {
    public string link;
    public int score;
    public string label;
}
