/*
 * Holds production and bonus figures for one resource: force values, borrow and repay amounts,
 * limits, base and real production, a set of bonus factors, wild-area state, and storage load.
 */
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
    public int BaseProduction;
    public int RealProduction;
    public float ResBonus;
    public float TotalBonus;
    public int TypeUID;
    public float TypeBonus;
    public float BuildBonus;
    public float HeroLevelBonus;
    public float KnightBonus;
    public int BaseAdd;
    public bool ActiveWild;
    /// <summary>
    /// isAm is a read-only alias of ActiveWild, and resourceType below returns WildRes.
    /// </summary>
    public bool isAm { get { return ActiveWild; } }
    public int WildType;
    public float WildBonus;
    public float WildTime;
    /// <summary>
    /// Reading truncates WildTime toward zero, so 12.7 gives 12. Writing converts the long to
    /// float, which loses precision above 16,777,216, so 16,777,217 is stored as 16,777,216.
    /// </summary>
    public long leftTime { get { return (long)WildTime; } set { WildTime = value; } }
    public float WildPoint;
    public float WildSpeed;
    public int WildRes;
    public int resourceType { get { return WildRes; } }
    public int totalCapacity;
    public float loadPercent;
    public bool isWorking;
    public int maxLoad;
    public long remainResource;
    public long currentStorage;
    public long chamberLeftTime;
}
