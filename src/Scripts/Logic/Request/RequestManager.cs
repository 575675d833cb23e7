/*
 * Request kinds BASE through LOG take 0 to 12 in order, and NONE is 13.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public enum REQUEST_TYPE {
    BASE,
    INIT,
    CONFIG,
    MAIL,
    MAP,
    LAKE,
    UPDATE,
    IAP_PROMOTE,
    CHAT_GET,
    CHAT_SEND,
    EVENT,
    TOKEN_UPDATE,
    LOG,
    NONE
}
