/*
 * Records troop outcomes for a fight as TroopSize lists with loss counts and totals, plus a hero
 * record and a reinforcer record that nests its own troop result and hero.
 */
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
    /// <summary>
    /// These four properties read and write the fields: m_fought_troops is initTroops,
    /// m_survived_troops is troopLeft, m_attDie_troops is troopDead, and m_defDie_troops is
    /// troopWound.
    /// </summary>
    public List<TroopSize> m_fought_troops { get { return initTroops; } set { initTroops = value; } }
    public List<TroopSize> m_survived_troops { get { return troopLeft; } set { troopLeft = value; } }
    public List<TroopSize> m_attDie_troops { get { return troopDead; } set { troopDead = value; } }
    public List<TroopSize> m_defDie_troops { get { return troopWound; } set { troopWound = value; } }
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
    /// <summary>
    /// m_rwtr and m_rheroi return copies of the nested structs. List fields inside such a copy
    /// still point at the same List objects, so adding troops through it changes the original's
    /// lists, while assigning a field does not.
    /// </summary>
    public ReportWarTroopsResult m_rwtr { get { return reinforceTroops; } }
    public ReportHero m_rheroi { get { return helperHero; } }
}
