using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public struct SpeedUpBase {
    public long timestamp;
    public int isOk;
    public long currentGameTime;
    public long gameStartTime;
    public long botchTime;
    public int currentServerTime;
    public int botchPoint;
    public int speed;
}

public struct SpeedUp {
    public SpeedUpBase speedUpBase;
    public List<Item> items;
}
