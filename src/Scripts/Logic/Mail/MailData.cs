/*
 * Declares four mail enums: direction, sender display kind, inbox source and addressing. All start
 * at 0, and MAIL_SEND_TYPE counts on to SYSTEM_TO_ALLIANCE at 3.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public enum MAIL_TYPE {
    RECEIVE = 0,
    SEND = 1
}

public enum MAIL_DISPLAY_TYPE {
    NORMAL = 0,
    SYSTEM = 1,
    CHANCELLOR = 2,
    MEMBER = 3
}

public enum MAIL_IO_TYPE {
    MAIL_RECEIVE = 0,
    MAIL_SEND = 1,
    REPORT = 2
}

public enum MAIL_SEND_TYPE {
    PLAYER_TO_PLAYERS = 0,
    PLAYER_TO_ALLIANCE,
    SYSTEM_TO_PLAYERS,
    SYSTEM_TO_ALLIANCE
}
