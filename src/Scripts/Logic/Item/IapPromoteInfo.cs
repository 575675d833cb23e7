using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public enum LIMIT_TYPE {
    TIME_LIMITED = 0,
    AMOUNT_LIMITED = 1,
    FOREVER = 3
}

public struct IapPromoteDetail {
    public int promoteId;
    public long startTime;
    public long endTime;
    public long limitTime;
    public bool onlyOneBuy;
    public string promoteName;
    public int quality;
    public int limitType;
    public int limitStep;
    public int price;
    public int tag;
    public int discount;
    public string promoteDesc;
    public string detailLink;
    public int vipPoint;
    public bool activation;
    // 该商品关联的商品
    public string relateIap;
    // 角部标签文本路径
    public string cornerTag;
    public int VipLvRequired;
    public List<Reward> rewards;
    public Reward chooseReward;
}
