/*
 * SpeedUpBase holds the timing and cost state of a speed-up: server and game times, the action
 * being sped up, its finish and total time, the free instant time, and gem figures. SpeedUp pairs
 * it with a list of items.
 */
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
    //加速窗口的行为，由SpeedUpModel.GetSpeedUpBase填写
    public long action_id;
    public int actionType;              //行为的状态
    public int specailResearchType;     //行为类别，建造(0)和研究(1)可以免费加速
    public bool isBuilding;
    public long finishTime;
    public long total_time;
    public int freeInstantTime;
    public int instantCost;             //立即完成要花的钻石
    public int gems;                    //玩家的钻石
    public long finish_time { get { return finishTime; } }
}

public struct SpeedUp {
    public SpeedUpBase speedUpBase;
    public List<Item> items;
    /// <summary>
    /// speedUpItemList reads and writes items. Because SpeedUp is a struct, setting it on a copy
    /// leaves the original's list unchanged.
    /// </summary>
    public List<Item> speedUpItemList { get { return items; } set { items = value; } }
}
