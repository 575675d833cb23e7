/*
 * Assigns fixed numbers to world-tile kinds in three bands (0 to 5, 100 and 102, and 1001 to
 * 1008), plus SUB_CITY at 1500 and END at 1501.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public enum SVR_WILD_TYPE {
    FUEL     = 0,
    COAL     = 1,
    IRON     = 2,
    CASH     = 3,
    URANIUM  = 4,
    TITANIUM = 5,
    NORMAL    = 100,
    CITY      = 102,
    SUB_CITY  = 1500,
    GLASSLAND = 1001,
    LAKE      = 1002,
    WOOD      = 1003,
    HILL      = 1004,
    MOUNTAIN  = 1005,
    PLAIN     = 1006,
    OLDLAND   = 1007,
    OLDLAND_URL = 1008,
    /// <summary>
    /// END is one above SUB_CITY, the largest value.
    /// </summary>
    END       = 1501
}
