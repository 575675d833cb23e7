/*
 * Holds one promotion's state: whether it is available, its icon and link, a reward end time, the
 * last window time, a rate, a message and two double-valued timings.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public struct IdfaAd {
    public bool isPromoteAvailable;
    public string promoteIcon;
    public int payForWho;
    public string promoteLink;
    public long rewardEndTime;
    public long lastOpenIdfaAdWindowTime;
    public int rate;
    public string ad_message;
    public double initInterval;
    public double cacheTime;
}
