/// <summary>
/// One daily or alliance time quest in a list, as QuestModel.GetTimeQuest reads it from "quest_list"
/// </summary>
public struct TimeQuestBrief
{
    public int id;
    public int costTime;
    public int status;
    public int lv;
    public string name;
    public string shortDesc;
    public string iconName;
    public long begTime;
}
