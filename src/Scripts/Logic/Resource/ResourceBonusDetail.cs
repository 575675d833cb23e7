using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public struct ResourceBonusDetail {
    public Resource baseProject;
    public int forceBase;
    public int forceDefenceBuilding;
    public float forcePercent;
    public float burst;
    public long borrow;
    public float borrowPercentage;
    public float protects;
    public int helps;
    public float sum;
    public float warehouse;
    public int current;
    public long lowerLimit;
    public long upLimit;
    public long borrowAmount;
    public long repayAmount;
    public int remainTime;
    public bool hasBorrow;
}
