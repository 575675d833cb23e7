/*
 * Describes one hero post: its id and names, unlock batch and precondition text, type and unlock
 * state, resource type, descriptions and icons, and whether a hero fills it, with that hero's name
 * and salary.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public struct HeroPosition {
    public int posId;
    public string posName;
    public string unlockBatch;
    public string unlockPrecondition;
    public int type;
    public bool unlockStatus;
    public int resourceType;
    public string placateDesc;
    public string putDownDesc;
    public string sNote;
    public string sIconName;
    public string sMinIconName;
    public int nId;
    public bool hasHero;
    public string sHeroName;
    public int nSalary;
}
