/*
 * Load levels LOW 0 to FULL 3 are explicit; END takes 4 without a number.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public enum SERVER_STATUS {

    LOW     = 0,
    MEDIUM  = 1,
    HIGH    = 2,
    FULL    = 3,
    END
}
