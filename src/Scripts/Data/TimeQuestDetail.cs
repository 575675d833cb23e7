using System.Collections.Generic;

/// <summary>
/// One daily or alliance time quest with its texts and rewards, as QuestModel.GetTimeQuestDetailByIdx reads it
/// </summary>
public struct TimeQuestDetail
{
    public int index;
    public int costTime;
    public int status;
    public int lv;
    public string name;
    public string shortDesc;
    public string desc;
    public string iconName;
    public long begTime;
    public List<Reward> rewardList;
    public int time { get { return costTime; } }
    public long start_time { get { return begTime; } }
}
