/*
 * Keeps the client's list of timed events in eventsHash, which UpdateEvents rebuilds from the
 * "op_event" table, grouping events by each one's "pos" value; UI queries are then answered from
 * that cache. ParseEventJson turns each JSON entry into an EventDetail through smaller parse
 * helpers, and it derives the goal and rank claim statuses from whether the current user took
 * part. Reward helpers split alliance-contribution rewards from personal ones and merge
 * duplicates. Other methods pick the next polling delay, the latest event per type and counts of
 * unclaimed ended events. Initialize clears the cache together with the viewed-event ids and the
 * new-event flag, both of which UpdateEvents keeps across refreshes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Event model.
/// </summary>
public static class EventModel
{
    /// <summary>
    /// 活动轮询的最长间隔时间(秒)
    /// </summary>
    private const int EVENT_POLLING_MAX_TIME = 600;

    /// <summary>
    /// 活动类型 => 活动列表dictionary.
    /// </summary>
    private static Dictionary<int, List<EventDetail>> eventsHash = new Dictionary<int, List<EventDetail>>();

    /// <summary>
    /// 已看过新事件的id
    /// </summary>
    private static HashSet<long> viewedEvents = new HashSet<long>();

    /// <summary>
    /// 是否有新事件，用于主界面是否播放动效
    /// </summary>
    private static bool hasNewEventTag = false;

    /// <summary>
    /// 初始化GameData表之前调用
    /// </summary>
    public static void Initialize()
    {
        // Clearing the viewed ids means every current event counts as new on the next
        // HasNewEvent(true).
        eventsHash.Clear();
        viewedEvents.Clear();
        hasNewEventTag = false;
    }

    /// <summary>
    /// 从活动表中初始化活动.
    /// </summary>
    public static void UpdateEvents()
    {
        // The cache is dropped before the table check, so a missing table or event list leaves no
        // events rather than stale ones.
        eventsHash.Clear();
        DataTable eventDataTable = DataManager.GetTable("op_event");
        if (eventDataTable == null) { return; }

        var eventListJson = eventDataTable.json["event_list"];
        if (!JSONObject.IsValid(eventListJson)) { return; }

        // Each key of "event_list" holds an array of event entries. Entries are regrouped by their
        // parsed type ("pos"), not by this key, so entries under different keys can end up in one
        // list.
        for (int i = 0, max = eventListJson.keys.Count; i < max; i++)
        {
            string key = eventListJson.keys[i];
            var eventJson = eventListJson[key];

            for (int j = 0, jMax = eventJson.list.Count; j < jMax; j++)
            {
                EventDetail eventDetail = ParseEventJson(eventJson[j]);

                if (!eventsHash.ContainsKey(eventDetail.type))
                {
                    eventsHash.Add(eventDetail.type, new List<EventDetail>());
                }
                List<EventDetail> events = eventsHash[eventDetail.type];
                events.Add(eventDetail);
            }
        }
    }

    /// <summary>
    /// 根据活动id获取活动数据.
    /// </summary>
    /// <returns>活动详细数据</returns>
    /// <param name="id">Identifier.</param>
    public static EventDetail GetEventDetail(long id)
    {
        // The fallback is a fresh EventDetail whose id is INVALID_EVENT_ID; an unknown id yields
        // that object, after logging, rather than null.
        EventDetail eventdetail = new EventDetail();
        eventdetail.id = EventDetail.INVALID_EVENT_ID;
        // Linear search across every type's list; the first event with a matching id wins.
        foreach (KeyValuePair<int, List<EventDetail>> item in eventsHash)
        {
            List<EventDetail> events = item.Value;
            foreach (EventDetail eventDetail in events)
            {
                if (eventDetail.id == id)
                {
                    eventdetail = eventDetail;
                    return eventdetail;
                }
            }
        }
        Debug.LogError("id not exist!!!");
        return eventdetail;
    }

    /// <summary>
    /// 过滤出所有联盟奖励
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public static List<Reward> GetAllianceReward(List<Reward> list)
    {
        // Keeps only ALLIANCE_CONTRIBUTION rewards, the complement of GetSelfReward, then merges
        // duplicates by type and id.
        List<Reward> result = new List<Reward>();
        foreach (var reward in list)
        {
            if (reward.type == (int)RewardType.ALLIANCE_CONTRIBUTION)
            {
                result.Add(reward);
            }
        }
        return MergrRewardItems(result);
    }

    /// <summary>
    /// 过滤出所有个人奖励和排行榜奖励
    /// </summary>
    /// <param name="actEvent">Identifier.</param>
    /// <returns>个人未领取的奖励</returns>
    public static List<Reward> GetUnClaimReward(EventDetail actEvent)
    {
        // goalStatus and goalRewards are read at the same index i, so the i-th status decides
        // whether the i-th goal reward is included.
        List<Reward> rewards = new List<Reward>();
        for (int i = 0, max = actEvent.goalStatus.Count; i < max; i++)
        {
            if (actEvent.goalStatus[i] == (int)EVENT_RESULT_STATUS.NOT_CLAIM)
            {
                rewards.AddRange(GetSelfReward(actEvent.goalRewards[i].Reward));
            }
        }
        // Rank rewards are added only while selfStatus is NOT_CLAIM, and GetRankReward itself
        // returns nothing unless the event has ended.
        if (actEvent.selfStatus == (int)EVENT_RESULT_STATUS.NOT_CLAIM)
        {
            rewards.AddRange(GetRankReward(actEvent));
        }
        // Passing the combined list through GetSelfReward again drops alliance items from the rank
        // bracket, and it merges goal and rank items that share a type and id into one entry.
        return GetSelfReward(rewards);
    }

    /// <summary>
    /// Keeps every reward whose type is not ALLIANCE_CONTRIBUTION and merges duplicates; an empty
    /// input gives an empty list.
    /// </summary>
    public static List<Reward> GetSelfReward(List<Reward> list)
    {
        List<Reward> result = new List<Reward>();
        foreach (var reward in list)
        {
            if (reward.type != (int)RewardType.ALLIANCE_CONTRIBUTION)
            {
                result.Add(reward);
            }
        }
        return MergrRewardItems(result);
    }

    /// <summary>
    /// 合并道具奖励相同的奖励
    /// </summary>
    /// <returns></returns>
    public static List<Reward> MergrRewardItems(List<Reward> rewards)
    {
        // Builds a new list in first-seen order, matching each incoming reward against the results
        // by type and id. Example: (type 1, id 5, count 10), (2, 7, 3), (1, 5, 4) becomes (1, 5,
        // 14), (2, 7, 3).
        List<Reward> result = new List<Reward>();
        foreach (var reward in rewards)
        {
            bool isMerged = false;
            for (int i = 0; i < result.Count; i++)
            {
                Reward item = result[i];
                if (item.type == reward.type && item.id == reward.id)
                {
                    // The matched entry is removed, given the summed count and inserted back at
                    // the same index, so it keeps its position in the result.
                    result.RemoveAt(i);
                    item.count += reward.count;
                    result.Insert(i, item);
                    isMerged = true;
                    break;
                }
            }
            if (!isMerged)
            {
                result.Add(reward);
            }
        }
        return result;
    }

    /// <summary>
    /// 推荐活动用
    /// </summary>
    /// <param name="isResetRed">If set to <c>true</c> is reset red.</param>
    /// <returns></returns>
    public static bool HasNewEvent(bool isResetRed = false)
    {
        // Only a reset call recomputes the flag; a call without reset returns the flag left by the
        // last reset.
        if (isResetRed)
        {
            hasNewEventTag = false;

            foreach (KeyValuePair<int, List<EventDetail>> item in eventsHash)
            {
                List<EventDetail> events = item.Value;
                foreach (EventDetail eventDetail in events)
                {
                    // Events that have not begun or are running count here. Each id is added to
                    // viewedEvents the first time it is seen, so a later reset returns false
                    // unless an unseen id has appeared.
                    if (eventDetail.state == (int)EVENT_STATUS.NOT_BEGIN ||
                        eventDetail.state == (int)EVENT_STATUS.GOING)
                    {
                        if (viewedEvents.Contains(eventDetail.id) == false)
                        {
                            viewedEvents.Add(eventDetail.id);
                            hasNewEventTag = true;
                        }
                    }
                }
            }
        }

        return hasNewEventTag;
    }

    /// <summary>
    /// 最近的结束时间
    /// </summary>
    /// <returns></returns>
    public static long GetLastestEndTime()
    {
        // The first pass finds the earliest end time among running events; running events ending
        // at 500 and 300 give 300.
        long result = long.MaxValue;
        foreach (KeyValuePair<int, List<EventDetail>> item in eventsHash)
        {
            List<EventDetail> events = item.Value;
            foreach (EventDetail eventDetail in events)
            {
                if (eventDetail.state == (int)EVENT_STATUS.GOING &&
                    result > eventDetail.campaignEndAt)
                {
                    result = eventDetail.campaignEndAt;
                }
            }
        }

        // The second pass runs only when no event is running, and it finds the earliest start time
        // among events that have not begun.
        if (result == long.MaxValue)
        {
            foreach (KeyValuePair<int, List<EventDetail>> item in eventsHash)
            {
                List<EventDetail> events = item.Value;
                foreach (EventDetail eventDetail in events)
                {
                    if (eventDetail.state == (int)EVENT_STATUS.NOT_BEGIN &&
                        result > eventDetail.campaignStartAt)
                    {
                        result = eventDetail.campaignStartAt;
                    }
                }
            }
        }

        // 都已结束
        if (result == long.MaxValue)
        {
            return 0L;
        }
        return result;
    }

    /// <summary>
    /// Returns, only for ended events, the rewards of the first rank bracket in endIndex order that
    /// contains the player's rank; the break limits the result to one bracket. Example: brackets
    /// 1–1, 2–10 and 11–50 with rank 7 give the rewards of 2–10. Without a self result the rank is
    /// -1, as set by ParseSelfResultJson.
    /// </summary>
    public static List<Reward> GetRankReward(EventDetail detail)
    {
        List<Reward> result = new List<Reward>();
        if (detail.state == (int)EVENT_STATUS.END)
        {
            for (int i = 0, max = detail.rankRewards.Count; i < max; i++)
            {
                if (detail.mySelfInfo.rank >= detail.rankRewards[i].beginIndex && 
                    detail.mySelfInfo.rank <= detail.rankRewards[i].endIndex)
                {
                    result.AddRange(detail.rankRewards[i].Reward);
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// json解析成活动对象.
    /// </summary>
    /// <returns>活动对象</returns>
    /// <param name="eventJson">Event json.</param>
    static EventDetail ParseEventJson(JSONObject eventJson)
    {
        // Each sub-object is read by key up front; the parse helpers below check validity, so
        // absent sections become empty lists or defaults.
        var json = eventJson["event"];
        var taskJson = eventJson["task"];
        var rankRewardsJson = eventJson["rank_reward"];
        var goalRewardJson = eventJson["goal_reward"];
        var rankResultJson = eventJson["rank_result"];
        var selfResultJson = eventJson["self_result"];
        var topRewardJson = eventJson["top_reward"];
        var updateTimeJson = eventJson["update_time_s"];

        EventDetail eventDetail = new EventDetail();
        eventDetail.id = json["id"].longNumber;
        eventDetail.svrId = (int)json["svr"].number;
        // The "pos" value becomes type, the key that eventsHash groups by. The "type" field
        // becomes eventType, which decides which reward sections are parsed.
        eventDetail.type = (int)json["pos"].number;
        eventDetail.eventType = (int)json["type"].number;
        eventDetail.iconName = GetEventIconName((int)json["sub"].number);
        eventDetail.titleDes = json["title"].str;
        eventDetail.briefDes = json["brief"].str;

        eventDetail.desc = json["detail"].str;
        eventDetail.campaignStartAt = json["begin"].longNumber;
        eventDetail.campaignEndAt =json["end"].longNumber;
        eventDetail.state = (int)json["status"].number;
        // Each flag is true only when its field equals exactly 1.
        eventDetail.isCrossSvr = (int)json["cross_svr"].number == 1;
        eventDetail.isAlliance = (int)json["is_al"].number == 1;
        // Without a server update time, the current game time is used.
        if (JSONObject.IsValid(updateTimeJson)) {
            eventDetail.updateTime = updateTimeJson.longNumber;   
        } else {
            eventDetail.updateTime = TimerManager.GameTime();
        }

        eventDetail.scoreRuleList = ParseRuleJson(taskJson);
        eventDetail.goalRewards = ParseGoalRewardJson(goalRewardJson, eventDetail.eventType);
        eventDetail.rankRewards = ParseRankRewardJson(rankRewardsJson, eventDetail.eventType);
        eventDetail.rankResult = ParseRankResultJson(rankResultJson);
        // mySelfInfo and allianceResult must be set before the claim statuses below, because
        // ParseToEventResultStatus calls HasSelfJoinEvent, which reads both of them.
        eventDetail.mySelfInfo = ParseSelfResultJson(selfResultJson);
        if (JSONObject.IsValid(selfResultJson))
        {
            // The alliance participants come from the "participants" array inside the self result.
            eventDetail.allianceResult = ParseAllianceResultJson(selfResultJson["participants"]);
        }
        else
        {
            eventDetail.allianceResult = new List<EventPlayer>();
        }
        eventDetail.topRewards = ParseRewardList(topRewardJson);
        // rewardMode adds 1 when there are rank rewards and 2 when there are goal rewards: rank
        // only gives 1, goals only give 2, both give 3 and neither gives 0.
        eventDetail.rewardMode = (eventDetail.rankRewards.Count > 0 ? 1 : 0) + (eventDetail.goalRewards.Count > 0 ? 2 : 0);

        eventDetail.selfStatus = (int)ParseToEventResultStatus(eventDetail, (int)json["claim_able"].number, (int)json["claim"].number);

        eventDetail.goalStatus = new List<int>();
        // One status is produced per entry of "goal_claim_able", and each is paired with the
        // "goal_claim" value at the same index.
        for (int i = 0, max = json["goal_claim_able"].list.Count; i < max; i++)
        {
            eventDetail.goalStatus.Add((int)ParseToEventResultStatus(eventDetail, (int)json["goal_claim_able"][i].number, (int)json["goal_claim"][i].number));
        }

        return eventDetail;
    }

    static List<Reward> ParseRewardList(JSONObject json)
    {
        // Each reward object with type, id and num is repacked as a three-element array in that
        // order, which is the shape passed to DataUtil.ParseRewardList; invalid input passes an
        // empty array.
        JSONObject itemsJson = new JSONObject(JSONObject.Type.ARRAY);
        if (JSONObject.IsValid(json))
        {
            for (int i = 0; i < json.list.Count; i++)
            {
                JSONObject itemJson = json[i];
                var rewardJson = new JSONObject(JSONObject.Type.ARRAY);
                rewardJson.Add(itemJson["type"]);
                rewardJson.Add(itemJson["id"]);
                rewardJson.Add(itemJson["num"]);
                itemsJson.Add(rewardJson);
            }
        }
        return DataUtil.ParseRewardList(itemsJson);
    }

    /// <summary>
    /// 解析规则说明
    /// </summary>
    /// <returns>The rule json.</returns>
    /// <param name="taskJson">Task json.</param>
    static List<EventScoreRule> ParseRuleJson(JSONObject taskJson)
    {
        List<EventScoreRule> list = new List<EventScoreRule>();
        // Each task contributes its "brief" text and its "score"; an invalid task section gives an
        // empty list.
        if (JSONObject.IsValid(taskJson))
        {
            for (int i = 0; i < taskJson.list.Count; i++)
            {
                JSONObject task = taskJson[i];
                EventScoreRule rule = new EventScoreRule();
                rule.label = task["brief"].str;
                rule.score = (int)task["score"].number;
                list.Add(rule);
            }
        }
        return list;
    }

    /// <summary>
    /// 解析目标奖励
    /// </summary>
    /// <returns>The goal reward json.</returns>
    /// <param name="goalRewardJson">Goal reward json.</param>
    static List<EventReward> ParseGoalRewardJson(JSONObject goalRewardJson, int type)
    {
        List<EventReward> list = new List<EventReward>();
        // Goal rewards are skipped for SOLO events, so their goal list stays empty and rewardMode
        // gets no goal bit; in either case the list is sorted by endIndex ascending.
        if (type != (int)EVENT_TYPE.SOLO &&
            JSONObject.IsValid(goalRewardJson))
        {
            for (int i = 0; i < goalRewardJson.list.Count; i++)
            {
                list.Add(ParseEventReward(goalRewardJson[i]));
            }
        }
        list.Sort((EventReward a, EventReward b) => { return a.endIndex.CompareTo(b.endIndex); });
        return list;
    }

    /// <summary>
    /// 解析排名奖励
    /// </summary>
    /// <returns>The rank reward json.</returns>
    /// <param name="rankRewardsJson">Rank rewards json.</param>
    static List<EventReward> ParseRankRewardJson(JSONObject rankRewardsJson, int type)
    {
        List<EventReward> list = new List<EventReward>();
        // Rank rewards are skipped for ACLE events. Sorting by endIndex lets GetRankReward scan
        // the brackets from the lowest upper bound.
        if (type != (int)EVENT_TYPE.ACLE && 
            JSONObject.IsValid(rankRewardsJson))
        {
            for (int i = 0; i < rankRewardsJson.list.Count; i++)
            {
                EventReward rankReward = ParseEventReward(rankRewardsJson[i]);
                list.Add(rankReward);
            }
        }
        list.Sort((EventReward a, EventReward b) => { return a.endIndex.CompareTo(b.endIndex); });
        return list;
    }

    /// <summary>
    /// 解析区间奖励
    /// </summary>
    /// <param name="json">Json.</param>
    static EventReward ParseEventReward(JSONObject json)
    {
        // A bracket covers the ranks from "from" through "to" inclusive, which is how
        // GetRankReward compares them.
        return new EventReward()
        {
            beginIndex = (int)json["from"].number,
            endIndex = (int)json["to"].number,
            Reward = ParseRewardList(json["reward"])
        };
    }

    /// <summary>
    /// 解析活动排行榜
    /// </summary>
    /// <returns>The rank result json.</returns>
    /// <param name="rankResultJson">Rank result json.</param>
    static List<EventPlayer> ParseRankResultJson(JSONObject rankResultJson)
    {
        List<EventPlayer> list = new List<EventPlayer>();
        if (JSONObject.IsValid(rankResultJson))
        {
            for (int i = 0; i < rankResultJson.list.Count; i++)
            {
                JSONObject rankDataJson = rankResultJson[i];
                // Null entries in the ranking array are skipped, and the result is sorted by rank
                // ascending.
                if (rankDataJson == null || rankDataJson.type == JSONObject.Type.NULL) { continue; }
                EventPlayer player = new EventPlayer();
                player = ParsePlayerResult(rankDataJson);
                list.Add(player);
            }
        }
        list.Sort((EventPlayer a, EventPlayer b) => {
            return a.rank.CompareTo(b.rank);
        });
        return list;
    }

    /// <summary>
    /// 解析个人排名
    /// </summary>
    /// <returns>The player result.</returns>
    /// <param name="json">JSON.</param>
    static EventPlayer ParsePlayerResult(JSONObject json)
    {
        EventPlayer player = new EventPlayer();
        player.uid = (int)json["uid"].number;
        player.playerName = json["name"].str;
        player.score = (int)json["score"].number;
        player.rank = (int)json["rank"].number;
        // The alliance tag is optional and becomes an empty string when absent.
        player.allianceTag = json.HasField("al_tag") ? json["al_tag"].str : string.Empty;
        // With a "sid", the server name comes from DocmData; without one, the player is taken to
        // be on the user's own server and the name stays empty.
        if (json.HasField("sid"))
        {
            player.sid = (int)json["sid"].number;
            player.svrName = DocmData.GetServerName(player.sid);
        }
        else
        {
            player.sid = UserData.GetServerId();
            player.svrName = string.Empty;
        }
        player.reward = ParseRewardList(json["reward"]);
        return player;
    }

    /// <summary>
    /// 解析玩家排名
    /// </summary>
    /// <returns>The self result json.</returns>
    /// <param name="selfResultJson">Self result json.</param>
    static EventPlayer ParseSelfResultJson(JSONObject selfResultJson)
    {
        // Defaults to rank -1 with no rewards when the self result is absent or JSON null;
        // otherwise ParsePlayerResult replaces the whole object.
        EventPlayer selfRank = new EventPlayer();
        selfRank.rank = -1;
        selfRank.reward = new List<Reward>();
        if (selfResultJson != null && selfResultJson.type != JSONObject.Type.NULL)
        {
            selfRank = ParsePlayerResult(selfResultJson);
        }
        return selfRank;
    }

    /// <summary>
    /// 解析联盟排名
    /// </summary>
    /// <returns>The alliance result json.</returns>
    /// <param name="allianceResultJson">Alliance result json.</param>
    static List<EventPlayer> ParseAllianceResultJson(JSONObject allianceResultJson)
    {
        List<EventPlayer> list = new List<EventPlayer>();
        if (JSONObject.IsValid(allianceResultJson))
        {
            for (int i = 0, MAX = allianceResultJson.list.Count; i < MAX; i++)
            {
                list.Add(ParsePlayerResult(allianceResultJson[i]));
            }
        }
        return list;
    }

    /// <summary>
    /// 解析活动奖励领取状态
    /// </summary>
    /// <returns>The to event result status.</returns>
    /// <param name="clamable">Clamable.</param>
    /// <param name="isClaimed">Is claimed.</param>
    static EVENT_RESULT_STATUS ParseToEventResultStatus(EventDetail eventDeatil, int clamable, int isClaimed)
    {
        // The checks run in a fixed order: not joining beats everything, then a zero claimable
        // flag, then a zero claimed flag. Example: joined, claimable 1 and claimed 0 give
        // NOT_CLAIM.
        if (!HasSelfJoinEvent(eventDeatil))
        {
            return EVENT_RESULT_STATUS.NOT_JOIN;
        }
        else if (clamable == 0)
        {
            return EVENT_RESULT_STATUS.NO_SELF_REWARD;
        }
        else if (isClaimed == 0)
        {
            return EVENT_RESULT_STATUS.NOT_CLAIM;
        }
        return EVENT_RESULT_STATUS.CLAIMED;
    }

    /// <summary>
    /// For alliance events, joining means the user's id is among the parsed participants. For other
    /// events it means a personal score above zero, so a score of 0 counts as not joined.
    /// </summary>
    public static bool HasSelfJoinEvent(EventDetail actEvent)
    {
        int selfUid = UserData.GetUserId();
        if (actEvent.isAlliance)
        {
            List<EventPlayer> eventAllianceInfos = actEvent.allianceResult;
            foreach (var info in eventAllianceInfos)
            {
                if (info.uid == selfUid)
                {
                    return true;
                }
            }
        }
        else
        {
            return actEvent.mySelfInfo.score > 0;
        }

        return false;
    }

    /// <summary>
    /// 轮询间隔时间
    /// </summary>
    /// <returns></returns>
    public static int GetIntervalTime()
    {
        // Starts at EVENT_POLLING_MAX_TIME and shrinks to the seconds until the nearest start of
        // an event that has not begun or the nearest end of a running event. It also drops to 60
        // while any event is in STATISTICS. Example: with now at 1000 and a running event ending
        // at 1300, the result is 300.
        int interval = EVENT_POLLING_MAX_TIME;
        var now = TimerManager.GameTime();
        foreach (KeyValuePair<int, List<EventDetail>> item in eventsHash)
        {
            List<EventDetail> events = item.Value;
            foreach (EventDetail eventDetail in events)
            {
                if (eventDetail.state == (int)EVENT_STATUS.NOT_BEGIN)
                {
                    interval = Mathf.Min(interval, (int)(eventDetail.campaignStartAt - now));
                }
                else if (eventDetail.state == (int)EVENT_STATUS.GOING)
                {
                    interval = Mathf.Min(interval, (int)(eventDetail.campaignEndAt - now));
                }
                else if (eventDetail.state == (int)EVENT_STATUS.STATISTICS)
                {
                    interval = Mathf.Min(interval, 60);
                }
            }
        }
        return interval;
    }

    /// <summary>
    /// 获得最近的一个活动概略
    /// </summary>
    /// <returns>The latest event.</returns>
    public static List<EventBreif> GetLatestEvent()
    {
        // LIMIT and SOLO always appear in the result: they start in this list and are removed once
        // a real event produces a brief for their type, and those left get a placeholder below.
        List<EventBreif> result = new List<EventBreif>();
        List<int> empty = new List<int>();
        empty.Add((int)EVENT_TYPE.LIMIT);
        empty.Add((int)EVENT_TYPE.SOLO);

        foreach (KeyValuePair<int, List<EventDetail>> item in eventsHash)
        {
            List<EventDetail> events = item.Value;
            List<EventDetail> historyEvents = GetHistoryEventsByType(item.Key);

            // Picks the event with the largest end time, ended events included; a type whose
            // events all end at 0 produces no brief here.
            EventDetail latestEvent = new EventDetail();
            latestEvent.campaignEndAt = 0L;

            for (int i = 0; i < events.Count; i++)
            {
                EventDetail cur = (EventDetail)events[i];
                if (latestEvent.campaignEndAt < cur.campaignEndAt)
                {
                    latestEvent = cur;
                }
            }

            if (latestEvent.campaignEndAt > 0L)
            {
                EventBreif breif = new EventBreif();
                breif.uid = latestEvent.id;
                breif.type = latestEvent.type;
                breif.typeString = DocmData.GetEventTypeTitle(breif.type);
                breif.iconName = latestEvent.iconName;
                breif.name = latestEvent.titleDes;
                breif.desc = latestEvent.briefDes;
                breif.starttime = latestEvent.campaignStartAt;
                breif.endtime = latestEvent.campaignEndAt;
                breif.status = latestEvent.state;
                breif.isCrossSvr = latestEvent.isCrossSvr;
                // The history counts cover this type's events that are neither upcoming nor
                // running, and how many of those ended with rewards still unclaimed.
                breif.hisEventsCount = historyEvents.Count;
                breif.hisCanClaimCount = GetTotalCanClaim(historyEvents);
                result.Add(breif);
                empty.Remove(item.Key);
            }
        }

        foreach (int item in empty)
        {
            EventBreif breif = new EventBreif();
            // The placeholder brief has id 0, status -1, zero times and a default icon and label,
            // but its history counts still come from the cache.
            breif.uid = 0L;
            breif.type = item;
            breif.typeString = DocmData.GetEventTypeTitle(breif.type);
            breif.iconName = GetEventIconName(1000);
            breif.name = DocmData.GetLabel(43004);
            breif.desc = string.Empty;
            breif.starttime = 0;
            breif.endtime = 0;
            breif.status = -1;
            breif.isCrossSvr = false;
            List<EventDetail> historyEvents = GetHistoryEventsByType(item);
            breif.hisEventsCount = historyEvents.Count;
            breif.hisCanClaimCount = GetTotalCanClaim(historyEvents);
            result.Add(breif);
        }

        // Sorting by type makes the order independent of dictionary enumeration.
        result.Sort((a, b) =>
        {
            return a.type.CompareTo(b.type);
        });

        return result;
    }

    /// <summary>
    /// Sub ids below 9 map to their own event icon, and any larger id uses icon 9; sub 12 and the
    /// placeholder's 1000 both give icon 9.
    /// </summary>
    static string GetEventIconName(int subId)
    {
        string iconName = string.Empty;
        if (subId < 9)
        {
            iconName = DataUtil.GetIconName(ICON_TYPE.EVENT, subId);
        }
        else
        {
            iconName = DataUtil.GetIconName(ICON_TYPE.EVENT, 9);
        }
        return iconName;
    }

    /// <summary>
    /// True for events that have not begun or are running; every other state counts as history.
    /// </summary>
    static bool IsLatestEvent(EventDetail item)
    {
        return (item.state == (int)EVENT_STATUS.NOT_BEGIN ||
                item.state == (int)EVENT_STATUS.GOING);
    }

    /// <summary>
    /// 可领取的活动数
    /// </summary>
    /// <param name="events">Events.</param>
    public static int GetTotalCanClaim(List<EventDetail> events)
    {
        // Counts ended events whose combined status from GetEventRewardStatus is NOT_CLAIM,
        // meaning at least one goal or self reward status is still unclaimed.
        int result = 0;
        for (int i = 0; i < events.Count; i++)
        {
            EventDetail item = (EventDetail)events[i];
            if (item.state == (int)EVENT_STATUS.END &&
                GetEventRewardStatus(item) == (int)EVENT_RESULT_STATUS.NOT_CLAIM)
            {
                result++;
            }
        }
        return result;
    }

    /// <summary>
    /// The same count as GetTotalCanClaim, taken over every cached event of every type.
    /// </summary>
    public static int GetEndedTotalCanClaim()
    {
        int result = 0;
        foreach (KeyValuePair<int, List<EventDetail>> item in eventsHash)
        {
            List<EventDetail> events = item.Value;
            foreach (EventDetail eventDetail in events)
            {
                if (eventDetail.state == (int)EVENT_STATUS.END &&
                    GetEventRewardStatus(eventDetail) == (int)EVENT_RESULT_STATUS.NOT_CLAIM)
                {
                    result++;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the cached list itself for a known type, or a new empty list otherwise.
    /// </summary>
    private static List<EventDetail> GetEventsByType(int type)
    {
        if (eventsHash.ContainsKey(type))
        {
            return eventsHash[type];
        }
        return new List<EventDetail>();
    }

    /// <summary>
    /// Folds the goal statuses and selfStatus into one value with the priority NOT_CLAIM, then
    /// CLAIMED, then NO_SELF_REWARD, and NOT_JOIN otherwise. Example: goals CLAIMED and
    /// NO_SELF_REWARD with selfStatus NOT_JOIN give CLAIMED.
    /// </summary>
    public static int GetEventRewardStatus(EventDetail eventDetail)
    {
        bool hasFirst = false;
        bool hasSecond = false;
        bool hasThreeth = false;
        for (int i = 0, max = eventDetail.goalStatus.Count; i < max; i++)
        {
            switch (eventDetail.goalStatus[i])
            {
                case (int)EVENT_RESULT_STATUS.NOT_CLAIM:
                    hasFirst = true;
                    break;
                case (int)EVENT_RESULT_STATUS.CLAIMED:
                    hasSecond = true;
                    break;
                case (int)EVENT_RESULT_STATUS.NO_SELF_REWARD:
                    hasThreeth = true;
                    break;
                default:
                    break;
            }
        }

        switch (eventDetail.selfStatus)
        {
            case (int)EVENT_RESULT_STATUS.NOT_CLAIM:
                hasFirst = true;
                break;
            case (int)EVENT_RESULT_STATUS.CLAIMED:
                hasSecond = true;
                break;
            case (int)EVENT_RESULT_STATUS.NO_SELF_REWARD:
                hasThreeth = true;
                break;
            default:
                break;
        }

        if (hasFirst)
        {
            return (int)EVENT_RESULT_STATUS.NOT_CLAIM;
        }
        else if (hasSecond)
        {
            return (int)EVENT_RESULT_STATUS.CLAIMED;
        }
        else if (hasThreeth)
        {
            return (int)EVENT_RESULT_STATUS.NO_SELF_REWARD;
        }
        return (int)EVENT_RESULT_STATUS.NOT_JOIN;
    }

    /// <summary>
    /// 历史活动数
    /// </summary>
    /// <param name="type">Type.</param>
    public static List<EventDetail> GetHistoryEventsByType(int type)
    {
        // Keeps only this type's events that are neither upcoming nor running; an unknown type
        // gives an empty list.
        List<EventDetail> events = GetEventsByType(type);
        List<EventDetail> result = new List<EventDetail>();
        for (int i = 0; i < events.Count; i++)
        {
            EventDetail item = (EventDetail)events[i];
            if (!IsLatestEvent(item))
            {
                result.Add(item);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the parameters for the "get_event" call, with no extra fields added.
    /// </summary>
    public static MdNetParam RequestGetEvent()
    {
        MdNetParam param = new MdNetParam(Const.s_x_request_url, "get_event", 10, false, false);
        return param;
    }

    /// <summary>
    /// Adds the event id as "eid" and the claim board as "key0". GOAL1 to GOAL3 map to g1 to g3,
    /// RANK maps to r, ALL maps to a, and any other value sends an empty string.
    /// </summary>
    public static MdNetParam RequestClaimEvent(long inEventId, int inBoard)
    {
        MdNetParam param = new MdNetParam(Const.s_x_request_url, "event_claim", 10, false, false);
        param.AddParam("eid", inEventId);

        string boardCliStr = string.Empty;
        switch (inBoard) {
        case (int)EVENT_CLAIM_TYPE.GOAL1:
            boardCliStr = "g1";
            break;
        case (int)EVENT_CLAIM_TYPE.GOAL2:
            boardCliStr = "g2";
            break;
        case (int)EVENT_CLAIM_TYPE.GOAL3:
            boardCliStr = "g3";
            break;
        case (int)EVENT_CLAIM_TYPE.RANK:
            boardCliStr = "r";
            break;
        case (int)EVENT_CLAIM_TYPE.ALL:
            boardCliStr = "a";
            break;
        default:
            break;
        }
        param.AddParam("key0", boardCliStr);
        return param;
    }
}
