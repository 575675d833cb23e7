/*
 * Collects the results of an attack: troop results for the aggressor, the losses, the attacker and
 * the defender, plus gained resources, rewards and extra rewards, helper reinforcements and the
 * hero's data.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public struct ReportAggressionParam {
    public ReportWarTroopsResult aggressionTroops;
    public ReportWarTroopsResult lossTroops;
    public List<Resource> gainRes;
    public List<Reward> rewards;
    public List<Reward> additionalRewards;
    public List<ReportHelperReinforce> helperReinforces;
    public ReportHero heroInfo;
    public ReportWarTroopsResult attacker;
    public ReportWarTroopsResult defender;
    /// <summary>
    /// m_items returns the same list as helperReinforces.
    /// </summary>
    public List<ReportHelperReinforce> m_items { get { return helperReinforces; } }
}
