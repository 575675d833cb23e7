/*
 * Declares plain data holders for event screens: EventReward for a reward tier, EventPlayer for
 * one ranked entry, and the EventDetail struct for a whole event. EventDetail holds raw fields
 * plus read-only alias properties that return those fields under other names, so either name reads
 * the same value.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System.Collections.Generic;

public class EventReward
{
    public int rank;
    public int lv;
    public List<Reward> Reward;
    public int beginIndex;
    public int endIndex;
}

public class EventPlayer
{
    public int rank;
    public int score;
    public string serverId;
    public string avatar;
    public int level;
    public int vip;
    public List<Reward> reward;
    public int uid;
    public string playerName;
    public int sid;
    public string svrName;
    public string allianceTag;
    /// <summary>
    /// Read-only alias for playerName; assign playerName to change it.
    /// </summary>
    public string name { get { return playerName; } }
}

/// <summary>
/// Because this is a struct, assigning it copies its fields, but the List and EventPlayer fields
/// are references, so copies share those objects.
/// </summary>
public struct EventDetail
{
    public long time;
    public int type;
    public int subType;
    public int state;
    public string desc;
    public string imageurl;
    public string campaignUri;
    public string campaignResourceUri;
    public long campaignStartAt;
    public long campaignEndAt;
    public int rigBuddyPoint;
    public bool topActionShowed;
    public bool isPaid;
    public long paidStartAt;
    public int buddypoint;
    public List<int> handle;
    public List<EventReward> bestTroopReward;
    public List<EventReward> bestTroopRankReward;
    public List<EventPlayer> bestPlayerList;
    public List<EventPlayer> eventPlayerList;
    public EventPlayer mySelfInfo;
    public List<EventScoreRule> scoreRuleList;
    public List<Reward> ladderReward;
    /// <summary>
    /// Static, so it is shared by all instances rather than stored per event.
    /// </summary>
    public static long HOUR_3_TIME = -1;
    public long id;
    public int svrId;
    public int eventType;
    public string iconName;
    public string titleDes;
    public string briefDes;
    public bool isCrossSvr;
    public bool isAlliance;
    public long updateTime;
    public List<EventReward> goalRewards;
    public List<EventReward> rankRewards;
    public List<EventPlayer> rankResult;
    public List<EventPlayer> allianceResult;
    public List<Reward> topRewards;
    public int selfStatus;
    public List<int> goalStatus;
    /// <summary>
    /// Marks an event id that is not set. DEFAULT_EVENT_ID returns this same value, so both read -1
    /// unless this static field is reassigned.
    /// </summary>
    public static long INVALID_EVENT_ID = -1;
    // 1 rank rewards, 2 goal rewards, 3 both
    public int rewardMode;
    public static long DEFAULT_EVENT_ID { get { return INVALID_EVENT_ID; } }
    /// <summary>
    /// These aliases return fields unchanged: event_id is id, status is state, selfPlayer is
    /// mySelfInfo, and participants is allianceResult.
    /// </summary>
    public long event_id { get { return id; } }
    public int status { get { return state; } }
    public bool isCrossServer { get { return isCrossSvr; } }
    public EventPlayer selfPlayer { get { return mySelfInfo; } }
    public List<EventReward> goals { get { return goalRewards; } }
    public List<EventReward> rank_rewards { get { return rankRewards; } }
    public List<EventPlayer> ranks { get { return rankResult; } }
    public List<EventPlayer> participants { get { return allianceResult; } }
    public List<EventScoreRule> scoreRules { get { return scoreRuleList; } }
}
