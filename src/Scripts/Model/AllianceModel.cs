/*
 * Turns the alliance data cached in UserData into view objects, with help from the config tables
 * in GameData and DocmData, and builds MdNetParam requests for alliance server actions. The
 * readers reparse the cached JSON on every call and keep no state of their own. The member, brief,
 * recommended, search and report readers only see what an earlier response left in UserData, so
 * the matching request has to complete first. Many records are positional arrays such as "base",
 * whose index order has to match the server's layout. Lists are paged with Const.LIST_MAX_COUNT
 * and 1-based page numbers.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Alliance model.
/// </summary>
public class AllianceModel
{
    /// <summary>
    /// Whether has join alliance
    /// </summary>
    public static bool HasJoin()
    {
        // Membership is a positive id, so an id of zero or below counts as not joined.
        return UserData.GetAllianceId() > 0;
    }

    /// <summary>
    /// Return alliance id
    /// </summary>
    public static int AllianceId()
    {
        return UserData.GetAllianceId();
    }

    /// <summary>
    /// Check whether is first join alliance
    /// </summary>
    public static bool IsFirstJoin()
    {
        return UserData.IsFirstJoinAlliance();
    }

    #region alliance info data

    /// <summary>
    /// Get Alliance info
    /// </summary>
    public static AllianceDetail GetSelfAlliance()
    {
        // giftlist is created before the validity check, so callers always get a list, even an
        // empty one. If either the alliance JSON or the gift-point table is invalid, the object
        // comes back with default fields.
        var data = new AllianceDetail();
        data.giftlist = new List<AllianceGift>();
        JSONObject obj = UserData.GetAllianceJson();
        JSONObject giftPoint = GameData.GetAllianceGiftPoint();
        if (JSONObject.IsValid(obj) && JSONObject.IsValid(giftPoint))
        {
            //alliance id
            data.allianceId = (int)obj["base"][0].number;
            //alliance name 
            data.allianceName = obj["base"][1].str;
            //member number
            data.member = (int)obj["base"][2].number;
            //current rank
            data.rank = obj["base"][3].str;
            //brief
            data.desc = DataUtil.ReFormatString(obj["base"][4].str);
            //notice
            data.notice = DataUtil.ReFormatString(obj["base"][5].str);
            //gift point
            data.contribution = (int)obj["base"][6].number;
            //force
            data.force = (int)obj["base"][7].number;
            //policy
            data.policy = (obj["base"][8].number == 0);
            //gift level
            data.giftLevel = (int)obj["base"][9].number;
            //join request number
            data.joinRequestNumber = (int)obj["al_join_req_num"].number;
            //can help action number
            data.canHelpActionNumber = (int)obj["can_help_action_num"].number;
            //message number
            data.messageNumber = (int)obj["wall_msg_num"].number;
            //president name
            data.chancellor = obj["oname"].str;
            //language
            data.language = (int)obj["lang"].number;
            // Cumulative gift points. They are checked below against the gift-point table to find
            // the current level and the progress inside it.
            long gift = (long)obj["base"][11].number;
            // The defaults assume gift has reached or passed every threshold. They hold only when
            // the loop finds no threshold above gift.
            data.levelUpInfo.isUp = true;
            data.levelUpInfo.levelUpCost = giftPoint.list.Count;
            for (int i = 0, imax = giftPoint.list.Count; i < imax; ++i)
            {
                // The first threshold above gift sets the level index. For thresholds [100, 300,
                // 600] and gift 350, i=2 is hit, so the need is 600-300=300, the current value is
                // 350-300=50 and isUp is false. For gift 700 no threshold is hit, so levelUpCost
                // stays at 3 and isUp stays true.
                if (gift < giftPoint[i].number)
                {
                    data.levelUpInfo.levelUpCost = i;
                    data.levelUpInfo.levelUpNeedContribution = giftPoint[i].number;
                    data.levelUpInfo.levelUpCurrentContribution = gift;
                    // The previous threshold is subtracted from both values so they show progress
                    // inside the current level, not totals. At i=0 there is no lower threshold, so
                    // the raw values stay.
                    if (i > 0)
                    {
                        data.levelUpInfo.levelUpCurrentContribution -= giftPoint[i - 1].number;
                        data.levelUpInfo.levelUpNeedContribution -= giftPoint[i - 1].number;
                    }
                    data.levelUpInfo.isUp = false;
                    break;
                }
            }
            // Each gift entry is a positional array. Indices 0 to 6 are read in the order shown
            // below.
            data.giftCanOpenNumber = (int)obj["al_gift_can_open_num"].number;
            JSONObject giftObj = obj["al_gift_list"];
            for (int i = 0; i < giftObj.list.Count; i++)
            {
                JSONObject gift1 = giftObj[i];
                var giftItem = new AllianceGift();
                //gift id
                giftItem.id = gift1[0].number;
                //gift config id
                giftItem.configId = (int)gift1[1].number;
                //expired time
                giftItem.expiredTime = gift1[2].number;
                // Expiry is judged once, against game time at parse time. A gift whose expiry
                // equals the current time already counts as expired. The flag is not refreshed
                // afterwards.
                giftItem.isExpired = giftItem.expiredTime <= TimerManager.GameTime();
                //if can open
                giftItem.isCanOpen = gift1[3].number == 1;
                //user id
                giftItem.userId = (int)gift1[4].number;
                //reward
                var reward = DataUtil.ParseRewardList(gift1[5]);
                // A default Reward is appended so that reward[0] exists even when the parsed list
                // is empty. When rewards were parsed, the first one is used and the padding entry
                // is ignored.
                reward.Add(new Reward());
                giftItem.reward = reward[0];
                //gift points the gift gave
                giftItem.effect = (int)gift1[6].number;
                //title icon 
                int iconId = GameData.GetAllianceGiftIconId(giftItem.configId);
                // The icon comes from the config id through the GameData icon-id lookup, not from
                // the gift id.
                giftItem.iconName = DataUtil.GetIconName(ICON_TYPE.ALLIANC_GIFT, iconId);
                //desc
                giftItem.desc = DocmData.GetAllianceGiftDesc(giftItem.configId);
                //gift name
                giftItem.giftName = DocmData.GetAllianceGiftType(giftItem.configId);
                data.giftlist.Add(giftItem);
            }
        }
        return data;
    }

    /// <summary>
    /// Return alliance wall message list
    /// </summary>
    public static List<AllianceWallMsg> GetWallMsgList()
    {
        // Entries keep the order stored in UserData. If the cached list is invalid, the result is
        // an empty list.
        var result = new List<AllianceWallMsg>();
        JSONObject obj = UserData.GetAllianceWallMsgList();
        if (JSONObject.IsValid(obj))
        {
            for (int i = 0, imax = obj.list.Count; i < imax; ++i)
            {
                JSONObject data = obj[i];
                var item = new AllianceWallMsg();
                item.id = data[0].number;
                //user id
                item.authorId = data[1].number;
                //sent time
                item.sent_time = (long)data[2].number;
                //force
                item.force = (int)data[3].number;
                //level
                item.level = (int)data[4].number;
                //name
                item.name = data[5].str;
                //message
                item.message = data[6].str;
                //author's alliance position
                item.type = (int)data[7].number;
                result.Add(item);
            }
        }
        return result;
    }

    /// <summary>
    /// Return action detail help list
    /// </summary>
    public static List<ActionDetail> GetAcitonDetailHelpList()
    {
        // Only action ids listed under "can_help_action_list" are resolved, through ActionModel.
        // Actions already in ACTION_STATE_END are dropped.
        var result = new List<ActionDetail>();
        JSONObject obj = UserData.GetAllianceJson();
        if (JSONObject.IsValid(obj) && obj.HasField("can_help_action_list"))
        {
            JSONObject helpListJson = obj["can_help_action_list"];
            for (int i = 0, imax = helpListJson.list.Count; i < imax; ++i)
            {
                long actionId = (long)helpListJson[i].number;
                var action = ActionModel.GetActionDetail(actionId);
                if (action.status != ActionDetail.ACTION_STATE_END)
                {
                    result.Add(action);
                }
            }
        }
        // Puts the current user's own actions first. For a bool, false sorts before true, so when
        // x is the user's and y is not, ySelf.CompareTo(xSelf) is -1 and x comes first. List.Sort
        // is not stable, so the order inside each group is not kept.
        result.Sort(
            (ActionDetail x, ActionDetail y) =>
            {
                // The user id is fetched again on each comparison.
                bool xSelf = x.userId == UserData.GetUserId();
                bool ySelf = y.userId == UserData.GetUserId();
                return ySelf.CompareTo(xSelf);
            }
        );
        return result;
    }
    #endregion

    #region alliance brief data


    /// <summary>
    /// Return recommended alliance list
    /// </summary>
    public static List<AllianceBrief> GetAllianceBriefRecommendedList()
    {
        // Each entry under "list" goes through ParseAllianceBrief. rank is not set here, unlike
        // the search list.
        var result = new List<AllianceBrief>();
        JSONObject obj = UserData.GetAllianceRecommendList();
        if (JSONObject.IsValid(obj))
        {
            obj = obj["list"];
            for (int i = 0, imax = obj.list.Count; i < imax; ++i)
            {
                var item = ParseAllianceBrief(obj[i]);
                result.Add(item);
            }
        }
        return result;
    }

    /// <summary>
    /// Return alliance brief from recommended list
    /// </summary>
    public static AllianceBrief GetAllianceBriefRecommended(int allianceId)
    {
        var result = new AllianceBrief();
        JSONObject obj = UserData.GetAllianceRecommendList();
        if (JSONObject.IsValid(obj))
        {
            obj = obj["list"];
            for (int i = 0, imax = obj.list.Count; i < imax; ++i)
            {
                // The loop has no break, so if ids repeat, the last match wins. With no match, a
                // fresh AllianceBrief is returned.
                if (obj[i]["aid"].number == allianceId)
                {
                    result = ParseAllianceBrief(obj[i]);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Return alliance brief list
    /// </summary>
    public static List<AllianceBrief> GetAllianceBrieSearchfList(int curPage)
    {
        var result = new List<AllianceBrief>();
        JSONObject obj = UserData.GetAllianceSearchList();
        if (JSONObject.IsValid(obj))
        {
            obj = obj["list"];
            for (int i = 0, imax = obj.list.Count; i < imax; ++i)
            {
                var item = ParseAllianceBrief(obj[i]);
                // rank is the absolute position across pages. With curPage 2 and a LIST_MAX_COUNT
                // of 20, the first entry gets (2-1)*20+0+1 = 21. curPage has to be 1-based.
                item.rank = (curPage - 1) * Const.LIST_MAX_COUNT + i + 1;
                result.Add(item);
            }
        }
        return result;
    }

    /// <summary>
    /// Return search list total page
    /// </summary>
    public static int GetSearchListTotalPage()
    {
        // Falls back to 1 page when no search data is cached. Otherwise the server's
        // "total_page_num" is used as is.
        int totalPage = 1;
        JSONObject searchList = UserData.GetAllianceSearchList();
        if (JSONObject.IsValid(searchList))
        {
            totalPage = (int)searchList["total_page_num"].number;
        }
        return totalPage;
    }

    /// <summary>
    /// Return alliance brief from search list
    /// </summary>
    public static AllianceBrief GetAllianceBriefSearch(int allianceId)
    {
        var result = new AllianceBrief();
        JSONObject searchList = UserData.GetAllianceSearchList();
        if (JSONObject.IsValid(searchList))
        {
            searchList = searchList["list"];
            for (int i = 0, imax = searchList.list.Count; i < imax; ++i)
            {
                // The loop has no break here either, so the last matching "aid" wins. An unmatched
                // id gives a fresh AllianceBrief.
                if (searchList[i]["aid"].number == allianceId)
                {
                    result = ParseAllianceBrief(searchList[i]);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Return alliance brief
    /// </summary>
    public static AllianceBrief GetAllianceBriefRank()
    {
        // Reads one alliance object, not a list, and runs it through the same parser as the list
        // readers.
        var result = new AllianceBrief();
        JSONObject rankAlliance = UserData.GetRankAllianceInfo();
        if (JSONObject.IsValid(rankAlliance))
        {
            result = ParseAllianceBrief(rankAlliance);
        }
        return result;
    }

    /// <summary>
    /// Return first join alliance free gems
    /// </summary>
    public static int GetFirstJoinFreeGems()
    {
        // The gem amount is a config value read through the FIRST_JOIN_ALLIACNCE_GEM basic factor.
        return GameData.GetBasicFactor((int)GAME_BASIC_FACTOR.FIRST_JOIN_ALLIACNCE_GEM);
    }
    #endregion

    #region alliance member data

    /// <summary>
    /// Return member by id from member list
    /// </summary>
    public static AllianceMemberDetail GetAllianceMemberById(int memberId)
    {
        // The uid is truncated to int before the comparison. The first matching member wins, and
        // with no match a fresh AllianceMemberDetail is returned.
        var result = new AllianceMemberDetail();
        JSONObject memberList = UserData.GetAllianceMemberList();
        if (JSONObject.IsValid(memberList))
        {
            for (int i = 0; i < memberList.list.Count; ++i)
            {
                JSONObject memberJson = memberList[i];
                if ((int)memberJson["uid"].number == memberId)
                {
                    result = ParseAllianceMemberDetail(memberJson);
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Return alliance member detail list by sort type
    /// </summary>
    public static List<AllianceMemberDetail> GetAllianceMemberList(int sortType = (int)MEMBER_SORT_TYPE.POSITION, int curPage = 1, string keyWord = "")
    {
        // Members are filtered first, then sorted, then sliced into a page. The filter is
        // string.Contains, which is case-sensitive. The default empty keyword matches every name.
        var resultAll = new List<AllianceMemberDetail>();
        JSONObject memberList = UserData.GetAllianceMemberList();
        if (JSONObject.IsValid(memberList))
        {
            for (int i = 0, imax = memberList.list.Count; i < imax; ++i)
            {
                JSONObject memberJson = memberList[i];
                string username = memberJson["uname"].str;
                if (username.Contains(keyWord))
                {
                    var item = ParseAllianceMemberDetail(memberJson);
                    resultAll.Add(item);
                }
            }
        }
        // Every sort is descending on the chosen field. A sortType with no case here leaves the
        // stored order. Ties may be reordered, because List.Sort is not stable.
        switch (sortType)
        {
            case (int)MEMBER_SORT_TYPE.POSITION:
                {
                    resultAll.Sort(
                        (AllianceMemberDetail x, AllianceMemberDetail y) =>
                        {
                            // A higher position value sorts first.
                            return y.position.CompareTo(x.position);
                        }
                    );
                }
                break;
            case (int)MEMBER_SORT_TYPE.CITY_NUMBER:
                {
                    resultAll.Sort(
                        (AllianceMemberDetail x, AllianceMemberDetail y) =>
                        {
                            return y.cityNumber.CompareTo(x.cityNumber);
                        }
                    );
                }
                break;
            case (int)MEMBER_SORT_TYPE.FORCE:
                {
                    resultAll.Sort(
                        (AllianceMemberDetail x, AllianceMemberDetail y) =>
                        {
                            return y.force.CompareTo(x.force);
                        }
                    );
                }
                break;
            case (int)MEMBER_SORT_TYPE.CONTRIBUTION:
                {
                    resultAll.Sort(
                        (AllianceMemberDetail x, AllianceMemberDetail y) =>
                        {
                            return y.contribution.CompareTo(x.contribution);
                        }
                    );
                }
                break;
        }
        var result = new List<AllianceMemberDetail>();
        // Page slicing example with 45 matches and a LIST_MAX_COUNT of 20: page 2 gives indices 20
        // to 39, page 3 gives 40 to 44, and page 4 starts at 60, past the end, so the loop does
        // not run and the list is empty. curPage has to be 1-based.
        int listBegin = (curPage - 1) * Const.LIST_MAX_COUNT;
        int listCount = resultAll.Count;
        int endIndex = UnityEngine.Mathf.Min(listBegin + Const.LIST_MAX_COUNT, listCount);
        for (int i = listBegin; i < endIndex; ++i)
        {
            var item = resultAll[i];
            result.Add(item);
        }
        return result;
    }

    /// <summary>
    /// Return member list total page
    /// </summary>
    public static int GetMemberListTotalPage(string keyWord = "")
    {
        // Counts names with the same Contains filter as GetAllianceMemberList, so the page count
        // matches what that method can return.
        int totalCount = 0;
        JSONObject memberList = UserData.GetAllianceMemberList();
        if (JSONObject.IsValid(memberList))
        {
            for (int i = 0, imax = memberList.list.Count; i < imax; ++i)
            {
                JSONObject memberJson = memberList[i];
                string username = memberJson["uname"].str;
                if (username.Contains(keyWord))
                {
                    totalCount++;
                }
            }
        }
        // Ceiling division: 45 matches at 20 per page gives (45+19)/20 = 3. Zero matches give 0
        // pages. This method does not clamp to 1, unlike GetAllianceApplyPageNum.
        return (totalCount + Const.LIST_MAX_COUNT - 1) / Const.LIST_MAX_COUNT;
    }

    /// <summary>
    /// Return apply list
    /// </summary>
    public static List<AllianceMemberDetail> GetAllianceApplyList(int curPage)
    {
        var result = new List<AllianceMemberDetail>();
        JSONObject applyList = UserData.GetAllianceApplyList();
        if (JSONObject.IsValid(applyList))
        {
            // The apply list is paged in stored order with no sort or filter. The bounds work the
            // same way as in GetAllianceMemberList, so a page past the end gives an empty list.
            int listBegin = (curPage - 1) * Const.LIST_MAX_COUNT;
            int listCount = applyList.list.Count;
            int endIndex = UnityEngine.Mathf.Min(listCount, listBegin + Const.LIST_MAX_COUNT);
            for (int i = listBegin; i < endIndex; ++i)
            {
                JSONObject applyJson = applyList[i];
                var item = ParseAllianceMemberDetail(applyJson);
                result.Add(item);
            }
        }
        return result;
    }

    /// <summary>
    /// Return apply list page number 
    /// </summary>
    public static int GetAllianceApplyPageNum()
    {
        int pageNumber = 1;
        JSONObject applyList = UserData.GetAllianceApplyList();
        if (JSONObject.IsValid(applyList))
        {
            // Ceiling division, as in GetMemberListTotalPage. The result is clamped below, so an
            // empty list still reports 1 page.
            pageNumber = (applyList.list.Count + Const.LIST_MAX_COUNT - 1) / Const.LIST_MAX_COUNT;
            if (pageNumber == 0)
            {
                pageNumber = 1;
            }
        }
        return pageNumber;
    }

    /// <summary>
    /// Return true if current user can manage alliance
    /// </summary>
    public static bool CanManageAlliance()
    {
        // Both president and chancellor count as managers. IsAllianceChampions accepts the
        // president only.
        int cfy = UserData.GetUserInfo().AlliancePosition;
        return cfy == (int)ALLIANCE_POSITION.PRESIDENT || cfy == (int)ALLIANCE_POSITION.CHANCELLOR;
    }

    /// <summary>
    /// Return true if current user is Alliance Champions
    /// </summary>
    public static bool IsAllianceChampions()
    {
        int cfy = UserData.GetUserInfo().AlliancePosition;
        return cfy == (int)ALLIANCE_POSITION.PRESIDENT;
    }
    #endregion

    #region alliance report data

    /// <summary>
    /// Return report list total page
    /// </summary>
    public static int GetReportBriefListTotalPage()
    {
        // Defaults to 1 page when no report data is cached.
        int totalPage = 1;
        JSONObject report = UserData.GetAllianceReportList();
        if (JSONObject.IsValid(report))
        {
            totalPage = (int)report["total_page_num"].number;
        }
        return totalPage;
    }

    /// <summary>
    /// Return alliance report brief list
    /// </summary>
    public static List<ReportDetail> GetReportBriefList()
    {
        var result = new List<ReportDetail>();
        JSONObject reportListJson = UserData.GetAllianceReportList();
        if (JSONObject.IsValid(reportListJson))
        {
            reportListJson = reportListJson["list"];
            for (int i = 0, imax = reportListJson.list.Count; i < imax; ++i)
            {
                JSONObject reportJson = reportListJson[i];
                // base[2] holds the report type. Only the KICK, ROB, SCOUT and SLAUGHTER types are
                // kept, and all others are dropped.
                int reportType = (int)reportJson["base"][2].number;
                if (reportType == (int)REPORT_TYPE.KICK ||
                    reportType == (int)REPORT_TYPE.ROB ||
                    reportType == (int)REPORT_TYPE.SCOUT ||
                    reportType == (int)REPORT_TYPE.SLAUGHTER)
                {
                    var item = new ReportDetail();
                    // ParseReportDetail fills item through ref. Its bool result is ignored here,
                    // unlike in GetReportDetail.
                    ReportModel.ParseReportDetail(reportListJson[i], ref item);
                    result.Add(item);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Return report detail
    /// </summary>
    public static ReportDetail GetReportDetail(long reportId)
    {
        // An id with no match returns a fresh ReportDetail.
        var result = new ReportDetail();
        JSONObject reportListJson = UserData.GetAllianceReportList();
        if (JSONObject.IsValid(reportListJson))
        {
            reportListJson = reportListJson["list"];
            for (int i = 0, imax = reportListJson.list.Count; i < imax; ++i)
            {
                JSONObject reportJson = reportListJson[i];
                long id = (long)reportJson["base"][0].number;
                // The loop has no break, so a later entry with the same id is parsed into the same
                // result again.
                if (id == reportId)
                {
                    bool res = ReportModel.ParseReportDetail(reportJson, ref result);
                    // A failed parse is only logged. The method still returns result in whatever
                    // state ParseReportDetail left it.
                    if (!res)
                    {
                        UnityEngine.Debug.LogError("Report id error!");
                    }
                }
            }
        }
        return result;
    }
    #endregion

    #region private methods

    /// <summary>
    /// Reads the named fields of a brief alliance object. An invalid object gives a fresh
    /// AllianceBrief. The recommended, search, single-lookup and rank readers all share this
    /// parser.
    /// </summary>
    private static AllianceBrief ParseAllianceBrief(JSONObject allianceJson)
    {
        var result = new AllianceBrief();
        if (JSONObject.IsValid(allianceJson))
        {
            result.allianceId = (int)allianceJson["aid"].number;
            result.allianceName = allianceJson["alname"].str;
            result.presidentId = (int)allianceJson["oid"].number;
            result.presidentName = allianceJson["oname"].str;
            result.memberNum = (int)allianceJson["member"].number;
            // A policy of 0 maps to true, the same as data.policy in GetSelfAlliance.
            // RequestChangeApplyMethod sends the reverse mapping.
            result.policy = (int)allianceJson["policy"].number == 0;
            result.totalForce = allianceJson["force"].number;
            result.desc = DataUtil.ReFormatString(allianceJson["desc"].str);
            result.lang = (int)allianceJson["lang"].number;
            // The level is derived from raw gift points, because this object carries no level
            // field.
            result.giftLevel = GetGiftLevelByPoint((long)allianceJson["gift_point"].number);
        }
        return result;
    }

    /// <summary>
    /// Returns the index of the first threshold above giftPoint. For thresholds [100, 300, 600], 0
    /// gives 0, 300 gives 2 (300 is not below 300) and 700 gives 3, the table count. If the table
    /// is invalid, it returns 1.
    /// </summary>
    private static int GetGiftLevelByPoint(long giftPoint)
    {
        JSONObject gift = GameData.GetAllianceGiftPoint();
        if (JSONObject.IsValid(gift))
        {
            for (int i = 0, imax = gift.list.Count; i < imax; ++i)
            {
                if (giftPoint < gift[i].number)
                {
                    return i;
                }
            }
            return gift.list.Count;
        }
        return 1;
    }

    /// <summary>
    /// Parse alliance member detail from user json
    /// </summary>
    public static AllianceMemberDetail ParseAllianceMemberDetail(JSONObject userJson)
    {
        var result = new AllianceMemberDetail();
        if (JSONObject.IsValid(userJson))
        {
            result.memberId = (int)userJson["uid"].number;
            result.allianceId = (int)userJson["aid"].number;
            result.name = userJson["uname"].str;
            result.allianceName = userJson["alname"].str;
            // The raw "alpos" value drives the POSITION sort and the position checks.
            result.position = (int)userJson["alpos"].number;
            result.lastTime = userJson["utime"].number;
            result.level = (int)userJson["level"].number;
            result.contribution = (int)userJson["contribution"].number;
            result.force = userJson["force"].number;
            result.cityNumber = (int)userJson["city_num"].number;
            result.reinforcePoint = userJson["reinforce_point"].number;
            result.cityPoints = userJson["res_point"].number;
            result.resource = userJson["res"].number;
            result.reinforcements = userJson["reinforce"].number;
            // Each bound is an inclusive lower limit. A contribution of 2500 gives level 3,
            // exactly 500 gives 2, 1 gives 1, and 0 or below gives 0.
            if (result.contribution >= 30000)
            {
                result.reinforcementsLevel = 5;
            }
            else if (result.contribution >= 10000)
            {
                result.reinforcementsLevel = 4;
            }
            else if (result.contribution >= 2000)
            {
                result.reinforcementsLevel = 3;
            }
            else if (result.contribution >= 500)
            {
                result.reinforcementsLevel = 2;
            }
            else if (result.contribution > 0)
            {
                result.reinforcementsLevel = 1;
            }
            else
            {
                result.reinforcementsLevel = 0;
            }
        }
        return result;
    }
    #endregion

    #region network param

    /// <summary>
    /// Alliance create
    /// </summary>
    public static MdNetParam RequestCreate(string name, string brief, int language)
    {
        // Every request builder here uses the same pattern: one MdNetParam per action name, with
        // arguments added in order as key0, key1 and key2.
        var param = new MdNetParam(Const.s_x_request_url, "al_create", 0);
        param.AddParam("key0", name);   // alliance name
        param.AddParam("key1", brief);  // alliance brief
        param.AddParam("key2", language);   // alliance language type
        return param;
    }

    /// <summary>
    /// Alliance join request
    /// </summary>
    public static MdNetParam RequestJoin(int allianceId, bool enforce)
    {
        var param = new MdNetParam(Const.s_x_request_url, "al_join", 0);
        param.AddParam("key0", allianceId); // alliance id
        // The bool goes out as 1 or 0.
        param.AddParam("key1", (enforce ? 1 : 0));  // enforce is force join tag
        return param;
    }

    /// <summary>
    /// Alliance leave
    /// </summary>
    public static MdNetParam RequestLeave()
    {
        var param = new MdNetParam(Const.s_x_request_url, "al_leave", 0);
        return param;
    }

    /// <summary>
    /// Alliance kick
    /// </summary>
    public static MdNetParam RequestKick(int memberId)
    {
        var param = new MdNetParam(Const.s_x_request_url, "al_kick", 0);
        param.AddParam("key0", memberId);
        return param;
    }

    /// <summary>
    /// Get apply list
    /// </summary>
    public static MdNetParam RequestGetApply()
    {
        var param = new MdNetParam(Const.s_x_request_url, "al_request_get", 0);
        return param;
    }

    /// <summary>
    /// Accept join
    /// </summary>
    public static MdNetParam RequestAcceptJoin(List<int> uids)
    {
        var param = new MdNetParam(Const.s_x_request_url, "al_allow_join", 0);
        string msg = string.Empty;
        foreach (int uid in uids)
        {
            // Every id is prefixed with ':', and Substring(1) then removes the first colon. For
            // example, [12, 34] gives ":12:34" and then "12:34". The list needs at least one id:
            // with none, Substring(1) on the empty string throws ArgumentOutOfRangeException.
            msg += ":" + uid;
        }
        msg = msg.Substring(1);
        param.AddParam("key0", msg);
        return param;
    }

    /// <summary>
    /// Reject join
    /// </summary>
    public static MdNetParam RequestRejectJoin(List<int> uids)
    {
        var param = new MdNetParam(Const.s_x_request_url, "al_reject_join", 0);
        string msg = string.Empty;
        foreach (int uid in uids)
        {
            // The same colon-joined format as RequestAcceptJoin applies, along with the same need
            // for at least one id.
            msg += ":" + uid;
        }
        msg = msg.Substring(1);
        param.AddParam("key0", msg);
        return param;
    }

    /// <summary>
    /// Get member list
    /// </summary>
    public static MdNetParam RequestMembers()
    {
        var param = new MdNetParam(Const.s_x_request_url, "al_member_get", 0);
        return param;
    }

    /// <summary>
    /// change member position
    /// </summary>
    public static MdNetParam RequestMemberPosition(int memberId, int position, int type)
    {
        // The three values are sent in parameter order: member id, position, type.
        var param = new MdNetParam(Const.s_x_request_url, "al_pos_change", 0);
        param.AddParam("key0", memberId);
        param.AddParam("key1", position);
        param.AddParam("key2", type);
        return param;
    }

    /// <summary>
    /// Change policy
    /// </summary>
    public static MdNetParam RequestChangeApplyMethod(bool policy)
    {
        var param = new MdNetParam(Const.s_x_request_url, "al_policy_change", 0);
        // This is the reverse of the read mapping, where 0 parses as true, so a true policy is
        // sent as 0.
        param.AddParam("key0", policy ? 0 : 1);
        return param;
    }

    /// <summary>
    /// Change brief
    /// </summary>
    public static MdNetParam RequestChangeBrief(string brief)
    {
        var param = new MdNetParam(Const.s_x_request_url, "al_desc_change", 0);
        // The text is encoded with DataUtil.FormatString. GetSelfAlliance and ParseAllianceBrief
        // undo it with ReFormatString when reading desc back.
        param.AddParam("key0", DataUtil.FormatString(brief));
        return param;
    }

    /// <summary>
    /// Change notice
    /// </summary>
    public static MdNetParam RequestChangeNotice(string notice)
    {
        var param = new MdNetParam(Const.s_x_request_url, "al_notice_change", 0);
        // Same encoding as the brief. The notice is read back through ReFormatString in
        // GetSelfAlliance.
        param.AddParam("key0", DataUtil.FormatString(notice));
        return param;
    }

    /// <summary>
    /// Change language
    /// </summary>
    public static MdNetParam RequestChangeLanguage(int language)
    {
        var param = new MdNetParam(Const.s_x_request_url, "al_lang_change", 0);
        param.AddParam("key0", language);
        return param;
    }

    /// <summary>
    /// Alliance mesage wall add message
    /// </summary>
    public static MdNetParam RequestMessageWallAdd(string message)
    {
        var param = new MdNetParam(Const.s_x_request_url, "al_wall_msg_add", 0);
        // The message is sent without FormatString, and GetWallMsgList reads it back without
        // ReFormatString.
        param.AddParam("key0", message);
        return param;
    }

    /// <summary>
    /// Alliance mesage wall get message
    /// </summary>
    public static MdNetParam RequestMessageWallGet()
    {
        var param = new MdNetParam(Const.s_x_request_url, "al_wall_msg_get", 0);
        return param;
    }

    /// <summary>
    /// Alliance mesage wall delete message
    /// </summary>
    public static MdNetParam RequestMessageWallDelete(long id)
    {
        var param = new MdNetParam(Const.s_x_request_url, "al_wall_msg_del", 0);
        param.AddParam("key0", id);
        return param;
    }

    /// <summary>
    /// Alliance help self
    /// </summary>
    public static MdNetParam RequestHelpSelf(long actionId)
    {
        var param = new MdNetParam(Const.s_x_request_url, "al_request_help", 0);
        param.AddParam("key0", actionId);
        return param;
    }

    /// <summary>
    /// Alliance help friend
    /// </summary>
    public static MdNetParam RequestHelpFriend(long actionId)
    {
        var param = new MdNetParam(Const.s_x_request_url, "al_help", 0);
        param.AddParam("key0", actionId);
        return param;
    }

    /// <summary>
    /// Alliance help all firend
    /// </summary>
    public static MdNetParam RequestHelpAllFriend()
    {
        var param = new MdNetParam(Const.s_x_request_url, "al_help_all", 0);
        return param;
    }

    /// <summary>
    /// Seach alliance
    /// </summary>
    public static MdNetParam RequestSearch(int searchType = (int)ALLIANCE_SEARCH_TYPE.FORCE, int page = 1, string param = "")
    {
        // The local is named request because the parameter already takes the name param.
        var request = new MdNetParam(Const.s_x_request_url, "al_list_get", 0);
        request.AddParam("key0", searchType);
        // key1 is added only when there is a search string, so a null or empty string sends just
        // the search type.
        if (!string.IsNullOrEmpty(param))
        {
            request.AddParam("key1", param);
        }
        // The page goes in src_pagekey rather than in a key parameter. GetAllianceBrieSearchfList
        // needs the same page number to compute ranks.
        request.src_pagekey = page;
        return request;
    }

    /// <summary>
    /// Get recommend alliance
    /// </summary>
    public static MdNetParam RequestRecommend()
    {
        var param = new MdNetParam(Const.s_x_request_url, "al_recommend_get", 0);
        return param;
    }

    /// <summary>
    /// alliance report
    /// </summary>
    public static MdNetParam RequestReport(int repType = 0, int page = 1)
    {
        var param = new MdNetParam(Const.s_x_request_url, "al_report_get", 0);
        param.AddParam("key0", repType);
        // Paging works as in RequestSearch. GetReportBriefListTotalPage reads the total from the
        // response.
        param.src_pagekey = page;
        return param;
    }

    /// <summary>
    /// Get alliance brief
    /// </summary>
    public static MdNetParam RequestAllianceInfo(int allianceId)
    {
        var param = new MdNetParam(Const.s_x_request_url, "al_info_get", 0);
        param.AddParam("key0", allianceId);
        return param;
    }

    /// <summary>
    /// Get free gems by open gift
    /// </summary>
    public static MdNetParam RequestClearGift(long giftID)
    {
        var param = new MdNetParam(Const.s_x_request_url, "al_gift_clear", 0);
        param.AddParam("key0", giftID);
        return param;
    }

    /// <summary>
    /// Get free gems by open all gifts
    /// </summary>
    public static MdNetParam RequestClearAllGift()
    {
        var param = new MdNetParam(Const.s_x_request_url, "al_gift_clear_all", 0);
        return param;
    }

    public static MdNetParam RequestCollectGift(long giftId)
    {
        // The gift id is the id value GetSelfAlliance parses from each gift entry.
        var param = new MdNetParam(Const.s_x_request_url, "al_gift_open", 0);
        param.AddParam("key0",giftId);
        return param;
    }

    #endregion
}
