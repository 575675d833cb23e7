using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public struct ReportWarTroopsResult {
    public List<TroopSize> aggressiveTroops;
    public int aggressiveLossCount;
    public List<TroopSize> defensiveTroops;
    public int defensiveLossCount;
    public List<TroopSize> rebelTroops;
    public int rebelLossCount;
    public List<TroopSize> reinforceTroops;
    public int isReinforceLossAll;
    public List<TroopSize> initTroops;
    public List<TroopSize> troopLeft;
    public List<TroopSize> troopDead;
    public List<TroopSize> troopWound;
    public int initNum;
    public int leftNum;
    public int deadNum;
    public int woundNum;
}

public struct ReportHero {
    public int heroId;
    public int level;
    public int exp;
    public int quality;
    public int getExp;
    public bool isMarchRevive;
    public int uid;
    public int destroyLevel;
    public int killNum;
    public int isHitDead;
    public bool dataValid;
}

public struct ReportHelperReinforce {
    public int heroLevel;
    public string icon;
    public Coord bornPoint;
    public ReportWarTroopsResult reinforceTroops;
    public ReportHero helperHero;
    public int uid;
    public string uName;
}
