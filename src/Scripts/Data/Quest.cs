/*
 * Turns the static quest table from GameData and the player's progress from UserData into lists
 * and detail records for the quest screens, and builds request parameters for quest actions.
 * GetQuestList is the main path. For each quest it gets a status from CalcStatus, which chains
 * IsAvailable, IsClaimed and IsFinish against the player's claimed and to-claim id lists. It then
 * files the quest into a bucket, trims the buckets to five by sort order and lifts one recommended
 * quest out. Timed daily and alliance quests take a separate path through GetTimeQuest, which
 * files server briefs into a TimeQuestList by numeric status. Every call rebuilds its result from
 * GameData, UserData and DocmData.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds time quests split by the server status code as GetTimeQuest assigns them: 0 reward
/// collectable, 1 waiting, 2 doing, 3 finished, 4 expired. Because this is a struct with list
/// fields, copies share the same lists, and the lists are null until Init runs.
/// </summary>
public struct TimeQuestList
{
    public List<TimeQuestBrief> rewardCollectableList;
    public List<TimeQuestBrief> waitingList;
    public List<TimeQuestBrief> doingList;
    public List<TimeQuestBrief> finishedList;
    public List<TimeQuestBrief> expiredList;
    /// <summary>
    /// Alias names over three of the buckets: have_list reads the doing list, use_list the waiting
    /// list and finish_list the finished list. They add no storage of their own.
    /// </summary>
    public List<TimeQuestBrief> have_list { get { return doingList; } }
    public List<TimeQuestBrief> use_list { get { return waitingList; } }
    public List<TimeQuestBrief> finish_list { get { return finishedList; } }

    /// <summary>
    /// Must be called before anything is added, since a default struct leaves every list null.
    /// Calling it again replaces the lists and drops their earlier contents.
    /// </summary>
    public void Init()
    {
        rewardCollectableList = new List<TimeQuestBrief>();
        waitingList = new List<TimeQuestBrief>();
        doingList = new List<TimeQuestBrief>();
        finishedList = new List<TimeQuestBrief>();
        expiredList = new List<TimeQuestBrief>();
    }
}

// 基本任务
public class QuestModel
{
    public QuestModel()
    {

    }

    /// <summary>
    /// Only quests in three states are kept. Ongoing quests go to their category list and claimed
    /// ones to finishedList. Finished quests go to claimableList only when their prerequisite is
    /// already claimed. Unavailable quests, and finished quests whose prerequisite is merely
    /// finished, are dropped. An unknown category is logged and skipped.
    /// </summary>
    public static QuestList GetQuestList()
    {
        QuestList questList = new QuestList();
        questList.NewList();

        JSONObject questData = GameData.GetQuestList();
        for (int i = 0; i < questData.list.Count; i++)
        {
            Quest quest = new Quest();

            string key = questData.keys[i];
            JSONObject questDetail = questData[key];

            // The table key is the quest id, so it must parse as an int or int.Parse throws.
            quest.id = int.Parse(key);
            // Category comes from field a.a3 and sort order from a.a0; the reward type and subtype
            // in o.a0 and o.a1 only choose the icon here.
            int categoryType = (int)questDetail["a"]["a3"].longNumber;
            quest.name = DocmData.GetQuestName(quest.id);
            quest.status = CalcStatus(quest.id);
            quest.sort = (int)questDetail["a"]["a0"].longNumber;

            int rewardType = (int)questDetail["o"]["a0"].longNumber;
            int subType = (int)questDetail["o"]["a1"].longNumber;
            quest.iconName = GetIconName(rewardType, subType);

            if (quest.status == (int)QUEST_STATUS.ONGOING)
            {
                switch (categoryType)
                {
                    case (int)QUEST_CATEGORY.ECONOMY:
                        questList.economicList.Add(quest);
                        break;

                    case (int)QUEST_CATEGORY.ARMY:
                        questList.militaryList.Add(quest);
                        break;

                    case (int)QUEST_CATEGORY.RESEARCH:
                        questList.researchList.Add(quest);
                        break;

                    case (int)QUEST_CATEGORY.ALLIANCE:
                        questList.allianceList.Add(quest);
                        break;

                    case (int)QUEST_CATEGORY.BUILDING:
                        questList.buildingList.Add(quest);
                        break;

                    case (int)QUEST_CATEGORY.WAR:
                        questList.war_list.Add(quest);
                        break;

                    case (int)QUEST_CATEGORY.OTHER:
                        questList.other_list.Add(quest);
                        break;
                    default:
                        Debug.LogError("category type is not right type: " + categoryType);
                        break;
                }
            }
            else if (quest.status == (int)QUEST_STATUS.CLAIMED)
            {
                questList.finishedList.Add(quest);
            }
            else if (quest.status == (int)QUEST_STATUS.FINISHED && IsClaimedPreQuest(quest.id))
            {
                questList.claimableList.Add(quest);
            }
        }
        // Only the claimable list and the five recommendable categories are cut to five; war_list,
        // other_list and finishedList keep every entry. The trim comes before SelectRecommend,
        // which then removes one more quest, so a category can end with four.
        questList.claimableList = GetTop5Items(questList.claimableList);
        questList.economicList = GetTop5Items(questList.economicList);
        questList.militaryList = GetTop5Items(questList.militaryList);
        questList.researchList = GetTop5Items(questList.researchList);
        questList.allianceList = GetTop5Items(questList.allianceList);
        questList.buildingList = GetTop5Items(questList.buildingList);

        // Runs last, so the recommendation is drawn from the trimmed lists and removed from them.
        questList.hasRecommended = SelectRecommend(ref questList);
        return questList;
    }

    /// <summary>
    /// Sorts origin in place by ascending sort. It returns origin itself when it has five or fewer
    /// items, or a new list of the first five otherwise. Example: sorts 7,3,9,1,5,2 become
    /// 1,2,3,5,7,9, and the result holds 1,2,3,5,7.
    /// </summary>
    static List<Quest> GetTop5Items(List<Quest> origin)
    {
        List<Quest> resultList = new List<Quest>();

        int top = 5;
        origin.Sort(delegate(Quest l, Quest r)
        {
            return l.sort.CompareTo(r.sort);
        });

        if (origin.Count <= top)
        {
            resultList = origin;
        }
        else
        {
            for (int i = 0; i < top; i++)
            {
                resultList.Add(origin[i]);
            }
        }

        return resultList;
    }

    /// <summary>
    /// Picks the quest with the smallest sort across the research, economic, military, alliance and
    /// building lists, scanned in that order. The strict less-than keeps the first one found on a
    /// tie, so research beats economic at equal sort. type records which list the winner came from
    /// so it can be removed there. Returns false and leaves recommendedQuest untouched when all
    /// five lists are empty.
    /// </summary>
    static bool SelectRecommend(ref QuestList questList)
    {
        int minSort = int.MaxValue; // far away from being a true number
        Quest tmp;
        Quest targetQuest = new Quest();
        int type = 0;

        for (int i = 0; i < questList.researchList.Count; i++)
        {
            tmp = questList.researchList[i];

            if (tmp.sort < minSort)
            {
                minSort = tmp.sort;
                targetQuest = tmp;
                type = 1;
            }
        }

        for (int i = 0; i < questList.economicList.Count; i++)
        {
            tmp = questList.economicList[i];

            if (tmp.sort < minSort)
            {
                minSort = tmp.sort;
                targetQuest = tmp;
                type = 2;
            }
        }
        
        for (int i = 0; i < questList.militaryList.Count; i++)
        {
            tmp = questList.militaryList[i];

            if (tmp.sort < minSort)
            {
                minSort = tmp.sort;
                targetQuest = tmp;
                type = 3;
            }
        }

        for (int i = 0; i < questList.allianceList.Count; i++)
        {
            tmp = questList.allianceList[i];

            if (tmp.sort < minSort)
            {
                minSort = tmp.sort;
                targetQuest = tmp;
                type = 4;
            }
        }

        for (int i = 0; i < questList.buildingList.Count; i++)
        {
            tmp = questList.buildingList[i];

            if (tmp.sort < minSort)
            {
                minSort = tmp.sort;
                targetQuest = tmp;
                type = 5;
            }
        }

        // minSort stays at its sentinel only when no quest was scanned, or when every scanned sort
        // equals int.MaxValue.
        if (minSort != int.MaxValue)
        {
            questList.recommendedQuest = targetQuest;

            switch (type)
            {
                case 1:
                    questList.researchList.Remove(targetQuest);
                    break;

                case 2:
                    questList.economicList.Remove(targetQuest);
                    break;

                case 3:
                    questList.militaryList.Remove(targetQuest);
                    break;

                case 4:
                    questList.allianceList.Remove(targetQuest);
                    break;

                case 5:
                    questList.buildingList.Remove(targetQuest);
                    break;

                case 6:
                    questList.finishedList.Remove(targetQuest);
                    break;

                default:
                    break;
            }

            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The checks run in this order. A locked quest therefore reports unavailable even if its id is
    /// in the claimed or to-claim lists, and a claimed quest outranks a finished one.
    /// </summary>
    static int CalcStatus(int id)
    {
        if (!IsAvailable(id))
        {
            // LOCKED
            return (int)QUEST_STATUS.UNAVAILABLE;
        }
        else if (IsClaimed(id))
        {
            // FINISHED
            return (int)QUEST_STATUS.CLAIMED;
        }
        else if (IsFinish(id))
        {
            // CLAIMABLE
            return (int)QUEST_STATUS.FINISHED;
        }

        // ONGOING
        return (int)QUEST_STATUS.ONGOING;
    }

    /// <summary>
    /// True when the id appears in the player's list of quests ready to claim; an invalid list
    /// gives false. Each entry is read as a long and cast to int before comparing.
    /// </summary>
    public static bool IsFinish(int questId)
    {
        JSONObject topQuestList = UserData.GetTopQuestListToClaim();

        if (JSONObject.IsValid(topQuestList))
        {
            for (int i = 0; i < topQuestList.list.Count; i++)
            {
                if ((int)topQuestList[i].longNumber == questId)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// return true if it's unlocked
    /// </summary>
    static bool IsAvailable(int id)
    {
        // A quest unlocks once its prerequisite in a.a1 is claimed or at least finished. A
        // prerequisite of -1 counts as claimed through IsClaimed, so quests without one are always
        // available.
        JSONObject questData = GameData.GetQuestById(id);
        int pre = (int)questData["a"]["a1"].longNumber;

        if (IsClaimed(pre) || IsFinish(pre))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Stricter than IsAvailable, because the prerequisite must be claimed, not just finished.
    /// GetQuestList uses this to keep a finished quest off the claimable list until the quest
    /// before it is claimed.
    /// </summary>
    static bool IsClaimedPreQuest(int questId)
    {
        JSONObject questData = GameData.GetQuestById(questId);
        int pre = (int)questData["a"]["a1"].longNumber;

        return IsClaimed(pre);
    }

    /// <summary>
    /// Scans the player's claimed quest ids, and an invalid list means nothing is claimed. The -1
    /// case answers true before any list is read.
    /// </summary>
    public static bool IsClaimed(int questId)
    {
        // DataLookup.QuestById(-1) means no pre Quest. e.g Quest 1001
        if (questId == -1)
        {
            return true;
        }

        JSONObject claimedList = UserData.GetTopQuestList();

        if (JSONObject.IsValid(claimedList))
        {
            int temp;
            for (int i = 0; i < claimedList.list.Count; i++)
            {
                temp = (int)claimedList[i].longNumber;
                if (temp == questId)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Looks up the text entry keyed by the id as a string. When the list is invalid or lacks the
    /// key, it logs an error and returns null, so callers must check for null.
    /// </summary>
    public static JSONObject GetQuestDesc(int id)
    {
        JSONObject descList = DocmData.GetQuestDescList();

        if (JSONObject.IsValid(descList) && descList.HasField(id.ToString()))
        {
            return descList[id.ToString()];
        }
        else
        {
            Debug.LogError("no quest docm data ");
            return null;
        }
    }

    /// <summary>
    /// Builds a detail record from the table entry, the text entry and the current status. An id
    /// with no table entry returns the new record before any field is set; GetLevelUpReward treats
    /// a null awards list as a missing quest. A missing text entry leaves the text fields unset but
    /// still fills the rewards and status.
    /// </summary>
    public static QuestDetail GetQuestDetailById(int id)
    {
        QuestDetail questDetail = new QuestDetail();
        JSONObject data = GameData.GetQuestById(id);

        if (data == null)
        {
            return questDetail;
        }

        questDetail.id = id;
        int categoryType = (int)data["a"]["a3"].longNumber;
        JSONObject desc = GetQuestDesc(id);
        if (desc != null)
        {
            questDetail.shortDesc = desc["short_desc"].str;
            questDetail.content = desc["desc"].str;
            questDetail.title = desc["name"].str;
            // TryParse leaves characterId at 0 when the character field is not a number.
            int.TryParse(desc["character"].str, out questDetail.characterId);
        }

        int rewardType = (int)data["o"]["a0"].longNumber;
        questDetail.rewardType = rewardType;
        questDetail.rewardSubType = (int)data["o"]["a1"].longNumber;
        questDetail.rewardNum = (int)data["o"]["a2"].longNumber;
        questDetail.iconName = GetIconName(questDetail.rewardType, questDetail.rewardSubType);

        questDetail.status = CalcStatus(questDetail.id);
        // Field r.a0 gives the target, and r.a1 holds the award list that DataUtil parses.
        questDetail.target = (int)data["r"]["a0"].longNumber;
        questDetail.awards = DataUtil.ParseRewardList(data["r"]["a1"]);

        return questDetail;
    }

    /// <summary>
    /// Maps a reward type to an icon category and index. Types 0, 1, 2, 3 and 5 use the subtype as
    /// the index, and types 4, 6, 7 and 8 use fixed indices. Type 9 cycles the subtype through
    /// three indices, so subtype 7 gives index 1. Any other type keeps the missing-icon category
    /// with the subtype as the index.
    /// </summary>
    static string GetIconName(int rewardType, int subType)
    {
        ICON_TYPE typeStr = ICON_TYPE.ICON_MISSING;
        int index = subType;
        switch (rewardType)
        {
            case 0:
            case 1:
                typeStr = ICON_TYPE.BUILDING;
                break;

            case 2:
                typeStr = ICON_TYPE.RESEARCH;
                break;

            case 3:
                typeStr = ICON_TYPE.RESOURCE;
                break;

            case 4:
                typeStr = ICON_TYPE.ICON_MISSING;
                index = 9;
                break;

            case 5:
                typeStr = ICON_TYPE.TROOP;
                break;

            case 6:
            case 7:
                typeStr = ICON_TYPE.QUEST_DEFAULT;
                index = 3;
                break;

            case 8:
                typeStr = ICON_TYPE.QUEST_DEFAULT;
                index = 4;
                break;

            case 9:
                typeStr = ICON_TYPE.QUEST_DEFAULT;
                index = subType % 3;
                break;

            default:
                break;
        }

        return DataUtil.GetIconName(typeStr, index);
    }

    #region Player
    /// <summary>
    /// With enough experience for the top level, the result depends only on whether the level is
    /// below the maximum. Otherwise the player needs at least NextLevelExp. Example: with max level
    /// 30, a player at level 30 with full experience gets false.
    /// </summary>
    public static bool CanLevelUp()
    {
        User user = UserData.GetUserInfo();
        // 是否有足够的经验，所在等级是否为最高等级，是否有下一等级
        // exp not enough max level  has next level
        if (user.Exp >= GameData.GetMaxLevelExp())
        {
            return user.Level < GameData.GetMaxLevel();
        }

        if (user.Exp >= user.NextLevelExp)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The level-up award is stored as an ordinary quest whose id comes from the next level. At
    /// level 5, nextLevel is 6 and the id is 1000 + 6 - 2 = 1004. PlayerLevelUp uses the same
    /// formula, so the two must change together. Returns null and logs when that quest has no
    /// awards.
    /// </summary>
    public static List<Reward> GetLevelUpReward()
    {
        int nextLevel = UserData.GetUserInfo().Level + 1;
        int questId = 1000 + nextLevel - 2;
        QuestDetail quest = GetQuestDetailById(questId);
        if (quest.awards == null)
        {
            Debuger.LogError("quest not exist: " + questId);
            return null;
        }

        return quest.awards;
    }

    /// <summary>
    /// Puts the same derived quest id as GetLevelUpReward under key0, so both refer to the same
    /// quest for a given level.
    /// </summary>
    public static MdNetParam PlayerLevelUp()
    {
        MdNetParam param = new MdNetParam(Const.s_x_request_url, "player_level_up", 0, false, false);

        int nextLevel = UserData.GetUserInfo().Level + 1;
        int questId = 1000 + nextLevel - 2;
        param.AddParam("key0", questId);

        return param;
    }
    #endregion

    #region recommended quest and guide
    /// <summary>
    /// Rebuilds the whole quest list to find the recommendation, which means a full pass over the
    /// quest table. Returns an empty string when there is no recommendation or no text for it.
    /// </summary>
    public static string GetRecommendDesc()
    {
        string val = string.Empty;
        QuestList questList = GetQuestList();

        if (questList.hasRecommended)
        {
            JSONObject desc = GetQuestDesc(questList.recommendedQuest.id);
            if (desc != null)
            {
                return desc["short_desc"].str;
            }
        }

        return val;
    }

    // 如果推荐建造任务没有建造型stl坑位需要使用的buildingId到此取
    public static int GetRecommendedBuildingPos()
    {
        // Asks BuildingModel for a location only when the recommended quest's reward type is 0,
        // using the reward subtype. Any other type, or no recommendation, gives -1.
        QuestList questList = GetQuestList();

        if (questList.hasRecommended)
        {
            QuestDetail questDetail = GetQuestDetailById(questList.recommendedQuest.id);
            if (questDetail.rewardType == 0)
            {
                return BuildingModel.GetMaxLevelCommonStatusLocation(questDetail.rewardSubType);
            }
        }

        return -1;
    }
    #endregion

    #region extend QUEST Logic
    /// <summary>
    /// Returns the first doing quest's begin time plus its cost time, so begin 1000 and cost 300
    /// give 1300. Returns -1 when nothing is running; an unsupported type also gives -1, since its
    /// lists stay empty.
    /// </summary>
    public static long GetTimeQuestRunningEndTime(int type)
    {
        long val = -1;

        TimeQuest timeQuest = GetTimeQuest(type);
        if (timeQuest.timeQuestData.doingList.Count > 0)
        {
            // running quest only has one.
            TimeQuestBrief quest = timeQuest.timeQuestData.doingList[0];
            val = quest.begTime + quest.costTime;
        }

        return val;
    }

    /// <summary>
    /// Only the daily and alliance types read data. Any other type, or a brief without
    /// refresh_time, returns the initialized but empty TimeQuest. Each brief is filed by its status
    /// code, and codes outside 0 to 4 are dropped.
    /// </summary>
    public static TimeQuest GetTimeQuest(int type)
    {
        JSONObject questJson = new JSONObject();
        TimeQuest timeQuest = new TimeQuest();
        timeQuest.Init();

        if (type == (int)ETIMEQUESTTYPE.EN_TIME_QUEST_TYPE_DAILY)
        {
            questJson = UserData.GetDailyQuestBrief();
        }
        else if (type == (int)ETIMEQUESTTYPE.EN_TIME_QUEST_TYPE_ALLIANCE)
        {
            questJson = UserData.GetAllianceQuestBrief();
        }
        else
        {
            questJson = null;
        }

        if (questJson != null && questJson.HasField("refresh_time"))
        {
            timeQuest.remainTime = questJson["refresh_time"].longNumber;
            JSONObject list = questJson["quest_list"];
            if (JSONObject.IsValid(list))
            {
                TimeQuestBrief quest = new TimeQuestBrief();
                for (int i = 0; i < list.list.Count; i++)
                {
                    JSONObject brief = list[i];

                    // The id is the entry's position in quest_list, the same index that
                    // GetTimeQuestDetailByIdx takes.
                    quest.id = i;
                    quest.costTime = (int)brief["cost_time"].longNumber;
                    quest.status = (int)brief["status"].longNumber;
                    quest.lv = (int)brief["lv"].longNumber;

                    if (type == (int)ETIMEQUESTTYPE.EN_TIME_QUEST_TYPE_DAILY)
                    {
                        quest.name = DocmData.GetDailyQuestName(quest.lv);
                        quest.shortDesc = DocmData.GetDailyQuestShortDesc(quest.lv);
                    }
                    else if (type == (int)ETIMEQUESTTYPE.EN_TIME_QUEST_TYPE_ALLIANCE)
                    {
                        quest.name = DocmData.GetAllianceQuestName(quest.lv);
                        quest.shortDesc = DocmData.GetAllianceQuestShortDesc(quest.lv);
                    }
                    
                    // The icon index is the level minus one, so level 1 uses index 0.
                    quest.iconName = DataUtil.GetIconName(ICON_TYPE.QUEST_DEFAULT, quest.lv - 1);
                    quest.begTime = brief["begin_time"].longNumber;

                    switch (quest.status)
                    {
                        case 0:
                            timeQuest.timeQuestData.rewardCollectableList.Add(quest);
                            break;

                        case 1:
                            timeQuest.timeQuestData.waitingList.Add(quest);
                            break;

                        case 2:
                            timeQuest.timeQuestData.doingList.Add(quest);
                            break;

                        case 3:
                            timeQuest.timeQuestData.finishedList.Add(quest);
                            break;

                        case 4:
                            timeQuest.timeQuestData.expiredList.Add(quest);
                            break;
                    }
                }
            }
        }

        return timeQuest;
    }

    /// <summary>
    /// Reads one quest_list entry by position, so index must be inside the list. It adds the long
    /// description and the reward list, which GetTimeQuest leaves out.
    /// </summary>
    public static TimeQuestDetail GetTimeQuestDetailByIdx(int type, int index)
    {
        JSONObject questJson = new JSONObject();
        TimeQuestDetail timeQuest = new TimeQuestDetail();

        if (type == (int)ETIMEQUESTTYPE.EN_TIME_QUEST_TYPE_DAILY)
        {
            questJson = UserData.GetDailyQuestBrief();
        }
        else if (type == (int)ETIMEQUESTTYPE.EN_TIME_QUEST_TYPE_ALLIANCE)
        {
            questJson = UserData.GetAllianceQuestBrief();
        }

        if (questJson != null)
        {
            JSONObject detail = questJson["quest_list"][index];

            timeQuest.index = index;
            timeQuest.costTime = (int)detail["cost_time"].longNumber;
            timeQuest.status = (int)detail["status"].longNumber;
            timeQuest.lv = (int)detail["lv"].longNumber;

            if (type == (int)ETIMEQUESTTYPE.EN_TIME_QUEST_TYPE_DAILY)
            {
                timeQuest.name = DocmData.GetDailyQuestName(timeQuest.lv);
                timeQuest.shortDesc = DocmData.GetDailyQuestShortDesc(timeQuest.lv);
                timeQuest.desc = DocmData.GetDailyQuestDesc(timeQuest.lv);
            }
            else if (type == (int)ETIMEQUESTTYPE.EN_TIME_QUEST_TYPE_ALLIANCE)
            {
                timeQuest.name = DocmData.GetAllianceQuestName(timeQuest.lv);
                timeQuest.shortDesc = DocmData.GetAllianceQuestShortDesc(timeQuest.lv);
                timeQuest.desc = DocmData.GetAllianceQuestDesc(timeQuest.lv);
            }
            
            timeQuest.iconName = DataUtil.GetIconName(ICON_TYPE.QUEST_DEFAULT, timeQuest.lv - 1);
            timeQuest.begTime = detail["begin_time"].longNumber;

            timeQuest.rewardList = DataUtil.ParseRewardList(detail["reward"]);
        }

        return timeQuest;
    }

    /// <summary>
    /// Counts waiting quests that could be started now. For time quest types 1 and 2, the waiting
    /// count of a type is added only when nothing of that type is running. Example: type 1 with 3
    /// waiting and none doing, plus type 2 with 2 waiting and 1 doing, gives 3.
    /// </summary>
    public static int GetCanStartQuestCount()
    {
        int sum = 0;
        TimeQuestList daily = GetTimeQuest(1).timeQuestData;
        TimeQuestList alliance = GetTimeQuest(2).timeQuestData;
        bool append = true;

        if (daily.doingList.Count > 0)
        {
            append = false;
        }
        if (append)
        {
            sum += daily.waitingList.Count;
        }
  
        append = true;
        if (alliance.doingList.Count > 0)
        {
            append = false;
        }
        if (append)
        {
            sum += alliance.waitingList.Count;
        }
        
        return sum;
    }

    /// <summary>
    /// Builds the full quest list just to test whether the claimable list is empty.
    /// </summary>
    public static bool HasClaimQuest()
    {
        return GetQuestList().claimableList.Count > 0;
    }

    /// <summary>
    /// Returns an MdNetParam naming the quest_start action, with the quest id as key0 and the time
    /// quest type as key1; the builders below follow the same pattern.
    /// </summary>
    public static MdNetParam StartTimeQuest(int qid, int type)
    {
        MdNetParam param = new MdNetParam(Const.s_x_request_url, "quest_start", 0, false, false);
        param.AddParam("key0", qid); // id
        param.AddParam("key1", type); // 日常或者是联盟时间任务

        return param;
    }

    public static MdNetParam CollectTimeQuest(int qid, int type)
    {
        MdNetParam param = new MdNetParam(Const.s_x_request_url, "quest_reward_collect", 0, false, false);
        param.AddParam("key0", qid); // id
        param.AddParam("key1", type); // 任务类型
        return param;
    }

    public static MdNetParam RefreshTimeQuest(int qid, int type, int status)
    {
        // Same shape as StartTimeQuest, plus the status as key2.
        MdNetParam param = new MdNetParam(Const.s_x_request_url, "refresh_time_quest", 0, false, false);
        param.AddParam("key0", qid); // id
        param.AddParam("key1", type); // 任务类型
        param.AddParam("key2", status);
        return param;
    }

    public static MdNetParam TopQuestToClaim(int questId)
    {
        // Only the quest id is passed, as key0.
        MdNetParam param = new MdNetParam(Const.s_x_request_url, "quest_claim", 0, false, false);
        param.AddParam("key0", questId);
        return param;
    }

    public static bool ShowQuestGuide()
    {
        // A nonzero value of this basic factor turns the quest guide on, and zero turns it off.
        if (GameData.GetBasicFactor(Const.BASIC_FACOTR_ID_32) != 0)
        {
            return true;
        }
        return false;
    }


    public static bool ShowGuideBtn()
    {
        // Same rule as ShowQuestGuide, but it reads a different basic factor to decide on the
        // guide button.
        if (GameData.GetBasicFactor(Const.BASIC_FACOTR_ID_31) != 0)
        {
            return true;
        }
        return false;
    }

    #endregion

    /// <summary>
    /// What an item bought in the fast item shop is for ("type" of FastItemShop:action_open): 1 refreshes a time quest (refresh_time_quest)
    /// </summary>
    public enum TimeQuestType
    {
        Normal = 0,
        FakeTeleport = 1,
    }
}
