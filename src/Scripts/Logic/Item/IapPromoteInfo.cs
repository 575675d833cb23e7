/*
 * Describes a purchasable promotion: its id, time window and limit settings, price, display text
 * and tags, reward list, and gem counts. Several read-only properties expose fields under second
 * names.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

/// <summary>
/// Values are explicit and skip 2, so FOREVER is 3.
/// </summary>
public enum LIMIT_TYPE {
    TIME_LIMITED = 0,
    AMOUNT_LIMITED = 1,
    FOREVER = 3
}

public struct IapPromoteDetail {
    public int promoteId;
    public long startTime;
    public long endTime;
    /// <summary>
    /// end_time is a read-only alias of endTime; assign endTime to change it.
    /// </summary>
    public long end_time { get { return endTime; } }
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
    public string product_id { get { return relateIap; } }
    // 角部标签文本路径
    public string cornerTag;
    public int VipLvRequired;
    public List<Reward> rewards;
    /// <summary>
    /// Returns the same List instance as rewards, so items added through either name appear in
    /// both. On a default struct, both are null.
    /// </summary>
    public List<Reward> iap_promote_briefs { get { return rewards; } }
    /// <summary>
    /// chooseReward and bonusGamePart are Reward structs held by value, so reading them gives a
    /// copy.
    /// </summary>
    public Reward chooseReward;
    public int type;
    public bool finish;
    public string last_icon_name;
    public string ui_style;
    public int product_count;
    public int acquired_gems;
    public int left;
    public int new_bonus_val;
    public int totalBouns;
    public int reward_extra;
    public Reward bonusGamePart;
    public string productDescription;
    public int base_gem_num;
    public int m_PackageType { get { return type; } }
}
