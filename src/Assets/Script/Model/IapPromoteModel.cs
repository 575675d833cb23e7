/*
 * Turns the promotion JSON from OpData into an IapPromoteDetail and builds the network request
 * that refreshes it. GetIapProme fetches the data and hands it to ParseIapPromote. That method
 * reads the first gift and its first entry, splits the bonus rewards, looks up the matching store
 * product and derives a discount percent through GetBaseGemNumById. HasIapPromote reads the same
 * data on its own without building a detail.
 */
using System;
using System.Collections.Generic;

public class IapPromoteModel
{
    /// <summary>
    /// 内购推广的请求队列 (NetParam.protocol_id), 与DataRefreshCtl的iap_promote刷新同一队列
    /// </summary>
    private const int REQUSET_QUIETY = 7;

    public static IapPromoteDetail GetIapProme()
    {
        JSONObject jo = OpData.GetIapPromoteData();
        IapPromoteDetail ipd = ParseIapPromote(jo);
        return ipd;
    }

    /// <summary>
    /// Defaults are set before the validity check, so invalid JSON returns an inactive detail with
    /// an empty reward list and endTime 0.
    /// </summary>
    private static IapPromoteDetail ParseIapPromote(JSONObject jo)
    {
        IapPromoteDetail ipd = new IapPromoteDetail();
        ipd.rewards = new List<Reward>();
        ipd.activation = false;
        ipd.endTime = 0;
        if (JSONObject.IsValid(jo))
        {
            ipd.promoteId = (int)jo["instant_id"].number;
            ipd.type = (int)(jo["type"].number);
            ipd.startTime = jo["begin_time"].longNumber;
            ipd.endTime = jo["end_time"].longNumber;
            ipd.finish = ((int)jo["finish"].number) != 0 ? true : false;
            ipd.last_icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 15);
            JSONObject gift = jo["gift"];
            // Only the first key of gift is read, and the code expects at least one; entry below
            // is handled the same way.
            string key = gift.keys[0];
            gift = gift[key];
            ipd.ui_style = gift["base"]["ui_style"].str;

            JSONObject loc = gift["base"]["localization"];
            if (JSONObject.IsValid(loc) && loc.HasField("0"))
            {
                ipd.promoteName = loc["0"][loc["0"].keys[0]].str;
            }

            JSONObject entryObj = gift["entry"];
            key = entryObj.keys[0];
            entryObj = entryObj[key];
            ipd.product_count = (int)entryObj["iap"].number;
            ipd.acquired_gems = ipd.product_count;
            if(gift.HasField("left"))
            {
                ipd.left = (int)gift["left"].number;
            }
            else
            {
                ipd.left = 0;
            }
            // Only the first new_bonus element is used: a0 becomes new_bonus_val and a1 the reward
            // list.
            JSONObject new_bonus = entryObj["new_bonus"][0];
            ipd.new_bonus_val = (int)new_bonus["a0"].number;
            ipd.rewards = DataUtil.ParseRewardList(new_bonus["a1"]);

            //客户端执行活动开启的判断逻辑(不在弹窗显示内)
            if((ipd.endTime > TimerManager.GameTime())
                && (ipd.startTime < TimerManager.GameTime())
                && !ipd.finish)
            {
                // Active only strictly between begin and end game time and while finish is 0.
                ipd.activation = true;
            }

            ipd.totalBouns = 0;
            ipd.reward_extra = 0;

            // i advances only when nothing is removed, so the entry shifted into slot i is not
            // skipped. Example: A(num3 1, num2 1, count 50) and B(num3 0, num2 2, count 3) give
            // totalBouns 56, reward_extra 6 and acquired_gems product_count + 50, with A moved to
            // bonusGamePart. With several num3 == 1 entries each adds its count, but the last one
            // stays in bonusGamePart.
            for (int i = 0; i < ipd.rewards.Count; )
            {
                ipd.totalBouns += (ipd.rewards[i].num2 * ipd.rewards[i].count);
                if (ipd.rewards[i].num3 == 1)
                {
                    ipd.bonusGamePart = ipd.rewards[i];
                    ipd.acquired_gems += ipd.rewards[i].count;
                    ipd.rewards.RemoveAt(i);
                }
                else
                {
                    ipd.reward_extra += ipd.rewards[i].num2 * ipd.rewards[i].count;
                    i++;
                }
            }

            // Without a valid product list relateIap stays empty, so base_gem_num and discount
            // both come out 0.
            if (IapUtil.IsProductListValide())
            {
                ProductInfo pInfo = IapUtil.GetProductByGems(ipd.product_count);
                ipd.productDescription = pInfo.ProductShortDesc;
                ipd.relateIap = pInfo.ProductId;
            }
            else
            {
                ipd.productDescription = string.Empty;
                ipd.relateIap = string.Empty;
            }

            ipd.base_gem_num = GetBaseGemNumById(ipd.relateIap);

            //宝石最终价值

            ipd.totalBouns += (ipd.product_count - ipd.base_gem_num);
            // Product gems above the base number count as bonus, and discount is the whole bonus
            // as a rounded-up percent of the base. Example: base 1000, product_count 1200 and
            // reward bonus 56 give totalBouns 256 and discount ceil(25.6) = 26.
            ipd.discount = ipd.base_gem_num > 0 ? UnityEngine.Mathf.CeilToInt((float)ipd.totalBouns / (float)ipd.base_gem_num * 100) : 0;
        }
        return ipd;
    }

    public static bool HasIapPromote()
    {
        if (DataManager.isConnecting)
        {
            return false;
        }

        JSONObject jo = OpData.GetIapPromoteData();
        IapPromoteDetail ipd = new IapPromoteDetail();

        if(JSONObject.IsValid(jo))
        {
            // This is the only path that returns true: end_time ahead of game time and finish 0;
            // begin_time is not compared here, unlike ParseIapPromote.
            if(jo["end_time"].number > TimerManager.GameTime() && (((int)jo["finish"].number) == 0))
            {
                return true;
            }

            if ((int)jo["type"].number == 5)
            {
                JSONObject gift = jo["gift"];
                string key = gift.keys[0];
                gift = gift[key];

                JSONObject entryObj = gift["entry"];
                key = entryObj.keys[0];
                entryObj = entryObj[key];

                if ((int)entryObj["left"].number <= 0)
                {
                    return false;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Maps the text before the first 'g' of a product id to a base gem number, so "240g..." gives
    /// 2000; empty ids and unlisted prefixes give 0, which makes the discount 0.
    /// </summary>
    private static int GetBaseGemNumById(string p_id)
    {
        if(string.IsNullOrEmpty(p_id))
        {
            return 0;
        }

        var new_str = p_id.Split(new char[] {'g'})[0];

        if(string.IsNullOrEmpty(new_str))
        {
            return 0;
        }

        switch(new_str)
        {
            case "10":
                return 100;
            case "50":
                return 500;
            case "100":
                return 1000;
            case "240":
                return 2000;
            case "375":
                return 3000;
            case "665":
                return 5000;
            case "1600":
                return 10000;
        }
        return 0;
    }

    /// <summary>
    /// Builds the iap_promote call on Const.s_common_request_url in the queue numbered by
    /// REQUSET_QUIETY.
    /// </summary>
    public static MdNetParam RequestIapPromote()
    {
        MdNetParam np = new MdNetParam(Const.s_common_request_url, "iap_promote",
                                    REQUSET_QUIETY, false, false);
        return np;
    }

    /// <summary>
    /// 推广礼包的类型 (op_iap_sale promote 的 type): 0/1 单次, 5 限量
    /// </summary>
    public enum PackageType
    {
        SINGLE = 0,
        ROUTINE = 1,
        LIMITED = 5,
    }
}
